using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class License
    {
        [Key]
        public long LicenseId { get; set; }
    }
}
