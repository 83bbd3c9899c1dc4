using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Services
    {
        [Key]
        public long ServiceId { get; set; }
    }
}
