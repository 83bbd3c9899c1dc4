using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Career
    {
        [Key]
        public long CareerID { get; set; }
    }
}
