/*
 * Entity for a blog post with status, publish date, category, images, language and an activity
 * flag.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class Blogs
    {
        [Key]
        public long BlogID { get; set; }
        public string BlogTitle { get; set; }
        public string BlogUrl { get; set; }
        public int BlogStatus { get; set; }
        /// <summary>
        /// Has no default, so a date that is never set stays DateTime.MinValue, 0001-01-01.
        /// </summary>
        public DateTime PublishedDate { get; set; }
        public long CategoryID { get; set; }
        /// <summary>
        /// Ignored by EF, so CategoryID is stored as a plain column with no relationship built from
        /// this property. Queries never fill Category; code must set it.
        /// </summary>
        [NotMapped]
        public Category Category { get; set; }
        public string BannerImage { get; set; }
        public string CardImage { get; set; }
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public long LanguageId { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
