using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class PressRelease
    {
        [Key]
        public long PRId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public int status { get; set; }
        public long LanguageId { get; set; }
        public DateTime PublishedDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
