/*
 * Stores an insight article keyed by InsightID: title, URL, short description, images, publishing
 * state and language, with CategoryID as the foreign key to Category.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class Insights
    {
        [Key]
        public long InsightID { get; set; }
        public string InsightTitle { get; set; }
        public string InsightUrl { get; set; }
        public string ShortDescription { get; set; }
        public long CategoryID { get; set; }
        [ForeignKey("CategoryID")]
        public Category Category { get; set; }
        public string BannerImage { get; set; }
        public string CardImage { get; set; }
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// Status is a bare int, not typed to any enum.
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// LanguageId has no foreign-key attribute here.
        /// </summary>
        public long LanguageId { get; set; }
        /// <summary>
        /// PublishedDate has no initializer, so it stays DateTime.MinValue unless set.
        /// </summary>
        public DateTime PublishedDate { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
