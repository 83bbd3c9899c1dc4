using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Blogs
    {
        [Key]
        public long BlogID { get; set; }
        public string BlogTitle { get; set; }
        public string BlogUrl { get; set; }
        public int BlogStatus { get; set; }
        public long LanguageId { get; set; }
        public DateTime PublishedDate { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
