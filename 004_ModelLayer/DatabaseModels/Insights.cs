using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class Insights
    {
        [Key]
        public long InsightID { get; set; }
        public long CategoryId { get; set; }
        [ForeignKey("CategoryId")]
        public Category Category { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
        public string InsightTitle { get; set; }
    }
}
