using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CapexCalculate
    {
        [Key]
        public long CapexCalculateId { get; set; }
    }
}
