using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class URLMapping
    {
        [Key]
        public long URLMappingId { get; set; }
    }
}
