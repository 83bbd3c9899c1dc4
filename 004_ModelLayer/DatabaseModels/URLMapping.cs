using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class URLMapping
    {
        [Key]
        public long URLMappingId { get; set; }
        public string Url { get; set; }
        public long TypeId { get; set; }
        public int Type { get; set; }
        public long ModifiedBy { get; set; }
    }
}
