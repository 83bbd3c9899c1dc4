using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ReportPlaceholderLogs
    {
        [Key]
        public long ReportPlaceholderLogId { get; set; }
    }
}
