using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class LicenseNew
    {
        [Key]
        public long LicenseNewId { get; set; }
    }
}
