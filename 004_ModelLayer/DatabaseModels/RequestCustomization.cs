using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class RequestCustomization
    {
        [Key]
        public long RequestCustomizationId { get; set; }
    }
}
