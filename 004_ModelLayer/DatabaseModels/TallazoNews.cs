using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class TallazoNews
    {
        [Key]
        public long TallazoNewsId { get; set; }
    }
}
