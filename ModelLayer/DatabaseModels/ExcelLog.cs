using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ExcelLog
    {
        [Key]
        public long ExcelId { get; set; }
        public string ExcelName { get; set; }
        public long UploadedBy { get; set; }
        public int ExcelTotalRecords { get; set; }
        public int RecordsSkipped { get; set; }
        public int RecordsInserted { get; set; }
        public DateTime? UploadCompleteDate { get; set; }
        // The change log takes the editor from ModifiedBy: the final counts are written for the uploader.
        public long ModifiedBy => UploadedBy;
        public bool IsValid { get; set; } = true;
    }
}
