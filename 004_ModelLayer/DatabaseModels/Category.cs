using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Category
    {
        [Key]
        public long CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string Url { get; set; }
    }
}
