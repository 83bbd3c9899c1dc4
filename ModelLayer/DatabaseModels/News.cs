/*
 * Stores a news item keyed by NewsId, with title, URL, short description, banner and card images,
 * and an alt tag for the card image.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class News
    {
        [Key]
        public long NewsId { get; set; }
        public string NewsTitle { get; set; }
        public string NewsUrl { get; set; }
        public string ShortDescription { get; set; }
        /// <summary>
        /// Industry is a bare int with no enum or foreign key here.
        /// </summary>
        public int Industry { get; set; }
        public string BannerImage { get; set; }
        public string CardImage { get; set; }
        public string CardImageAltTag { get; set; }
        /// <summary>
        /// IsActive starts false on a new object.
        /// </summary>
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
