using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class PressReleaseCategoryMapping
    {
        [Key]
        public long PressReleaseCategoryMappingId { get; set; }
    }
}
