using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CategoryClientMappings
    {
        [Key]
        public long CategoryClientMappingId { get; set; }
    }
}
