using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ExcelLog
    {
        [Key]
        public long ExcelId { get; set; }
    }
}
