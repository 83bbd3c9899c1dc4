using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRReports
    {
        [Key]
        public long ReportId { get; set; }
        public string Title { get; set; }
        public long PRId { get; set; }
        public string Url { get; set; }
        public int Status { get; set; }
        public System.DateTime CreatedDate { get; set; } = System.DateTime.UtcNow;
        public long CategoryId { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("CategoryId")]
        public Category Category { get; set; }
        public long LanguageId { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("LanguageId")]
        public Language Language { get; set; }
        public long ClusterId { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ClusterId")]
        public MRRCluster MRRCluster { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
