using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Blogs
    {
        [Key]
        public long BlogID { get; set; }
    }
}
