using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    // When placeholders were last filled into a report, and by whom.
    public class ReportPlaceholderLogs
    {
        [Key]
        public long ReportPlaceholderLogId { get; set; }
        public long ReportId { get; set; }
        /// <summary>
        /// UpdatedDate has no default, unlike the other audit dates, so it must be set or it stays
        /// DateTime.MinValue.
        /// </summary>
        public long UpdateBy { get; set; }
        public DateTime UpdatedDate { get; set; }
        // The change log reads the editing user from ModifiedBy.
        public long ModifiedBy => UpdateBy;
        public bool IsValid { get; set; } = true;
    }
}
