/*
 * Holds one detail line for an Excel log, naming an item by name and code with a remark.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ExcelDetailLog
    {
        [Key]
        public long ExcelDetailLogId { get; set; }
        /// <summary>
        /// ExcelLogId is a plain long with no foreign-key attribute.
        /// </summary>
        public long ExcelLogId { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string Remark { get; set; }
    }
}
