using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Insights
    {
        [Key]
        public long InsightID { get; set; }
        public string InsightTitle { get; set; }
        public string InsightUrl { get; set; }
        public int Status { get; set; }
        public long LanguageId { get; set; }
        public DateTime PublishedDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
