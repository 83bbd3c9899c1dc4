using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ExcelDetailLog
    {
        [Key]
        public long ExcelDetailLogId { get; set; }
    }
}
