using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class News
    {
        [Key]
        public long NewsId { get; set; }
    }
}
