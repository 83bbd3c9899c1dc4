using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Language
    {
        [Key]
        public long LanguageID { get; set; }
        public string LanguageCode { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
