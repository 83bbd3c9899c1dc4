using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRReports
    {
        [Key]
        public long ReportId { get; set; }
        public string Title { get; set; }
    }
}
