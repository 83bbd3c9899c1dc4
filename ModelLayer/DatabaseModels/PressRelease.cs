/*
 * Stores a press release keyed by PRId: content, meta and SEO fields, indexing flags, publishing
 * state and a LanguageId foreign key to Language, plus in-memory members after the audit fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class PressRelease
    {
        [Key]
        public long PRId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaTags { get; set; }
        public string BreadCrumb { get; set; }
        public string CanonicalUrl { get; set; }
        public string Image { get; set; }
        /// <summary>
        /// status is a lower-case int; PressReleaseStatus names only its value 1, as Published.
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// PublishedDate has no initializer and stays DateTime.MinValue until it is set.
        /// </summary>
        public DateTime PublishedDate { get; set; }
        /// <summary>
        /// IsFollow, IsIndex and IsActive all start false on a new object.
        /// </summary>
        public bool IsFollow { get; set; }
        public bool IsIndex { get; set; }
        public bool IsActive { get; set; }
        public long LanguageId { get; set; }
        [ForeignKey("LanguageId")]
        public Language Language { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;

        // Filled by the service when a release is read, not stored.
        [NotMapped]
        public string PressReleaseCategoryMapping { get; set; }
        /// <summary>
        /// This list holds PressReleaseCategoryMapping objects, while the string property above has
        /// the same name as that class.
        /// </summary>
        [NotMapped]
        public List<PressReleaseCategoryMapping> PressReleaseCategoryMappings { get; set; }
        [NotMapped]
        public List<string> PressReleaseURLLanguageCodeList { get; set; }
        /// <summary>
        /// MRRReports is held only in memory here; PressRelease has no foreign key to it.
        /// </summary>
        [NotMapped]
        public MRRReports MRRReports { get; set; }
    }
}
