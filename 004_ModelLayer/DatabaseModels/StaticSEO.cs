using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class StaticSEO
    {
        [Key]
        public long StaticSEOId { get; set; }
    }
}
