using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class PressRelease
    {
        [Key]
        public long PRId { get; set; }
    }
}
