using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class TallazoNews
    {
        [Key]
        public long TallazoNewsId { get; set; }
        public string Title { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
