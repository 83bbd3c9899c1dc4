/*
 * Maps a report row for Entity Framework. ReportId is the key, and CategoryId, LanguageId,
 * ClusterId and CreatedBy each link to a navigation property. Members marked NotMapped have no
 * column and travel only in memory. Content, SEO and placeholder text fields sit beside audit
 * fields whose defaults are set when an instance is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class MRRReports
    {
        [Key]
        public long ReportId { get; set; }
        public string Title { get; set; }
        public string ShortTitle { get; set; }
        public string Url { get; set; }
        public string Image { get; set; }
        public string ShortDescription { get; set; }
        public string Description { get; set; }
        public string TableOfContent { get; set; }
        public string AnalysisPreview { get; set; }
        public string Historical { get; set; }
        public string BreadCrumb { get; set; }
        public string MetaTitle { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaDescription { get; set; }
        public string MetaTags { get; set; }
        public string DataSetTitle { get; set; }
        public string DataSetDescription { get; set; }
        public bool DataSetIsActive { get; set; }
        public string CanonicalUrl { get; set; }
        public bool IsFollow { get; set; }
        public bool IsIndex { get; set; }
        /// <summary>
        /// The placeholder fields mirror Title, ShortTitle, ShortDescription, Description,
        /// TableOfContent and the three Meta fields, but not MetaTags or BreadCrumb.
        /// </summary>
        public string PlaceholderTitle { get; set; }
        public string PlaceholderShortTitle { get; set; }
        public string PlaceholderShortDescription { get; set; }
        public string PlaceholderDescription { get; set; }
        public string PlaceholderTableOfContent { get; set; }
        public string PlaceholderMetaTitle { get; set; }
        public string PlaceholderMetaKeywords { get; set; }
        public string PlaceholderMetaDescription { get; set; }
        public string ReportType { get; set; }
        public int Status { get; set; }
        public bool IsPublished { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime PublishedDate { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// CategoryId, LanguageId and ClusterId are non-nullable longs, so by Entity Framework
        /// convention each relationship is required and a report must point at an existing row.
        /// </summary>
        public long CategoryId { get; set; }
        [ForeignKey("CategoryId")]
        public Category Category { get; set; }
        public long LanguageId { get; set; }
        [ForeignKey("LanguageId")]
        public Language Language { get; set; }
        public long ClusterId { get; set; }
        [ForeignKey("ClusterId")]
        public MRRCluster MRRCluster { get; set; }
        /// <summary>
        /// PRId is a stored column, but the PressRelease navigation below is NotMapped, so Entity
        /// Framework never fills it from PRId; it has to be set in code.
        /// </summary>
        public long PRId { get; set; }
        [NotMapped]
        public PressRelease PressRelease { get; set; }
        /// <summary>
        /// Stored as a plain column with no navigation property.
        /// </summary>
        public long ArticleID { get; set; }
        /// <summary>
        /// Not stored; holds language codes for the report's URL.
        /// </summary>
        [NotMapped]
        public List<string> ReportURLLanguageCodeList { get; set; }
        // The research data types of the report, as "id,id" (ReportResearchDataTypeMapping rows).
        [NotMapped]
        public string MRRReportDataAvailabilitySelectionFieldIds { get; set; }
        /// <summary>
        /// Links to the Registration navigation through the ForeignKey attribute, while ModifiedBy
        /// below has no such link.
        /// </summary>
        public long CreatedBy { get; set; }
        [ForeignKey("CreatedBy")]
        public Registration Registration { get; set; }
        /// <summary>
        /// CreatedDate and ModifiedDate both default to UtcNow when the object is constructed; rows
        /// loaded from the database get their stored values instead.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        /// <summary>
        /// New instances start as valid unless set otherwise.
        /// </summary>
        public bool IsValid { get; set; } = true;
        /// <summary>
        /// Has no NotMapped attribute, so by convention it and the item, asset and vendor strings
        /// below are treated as columns.
        /// </summary>
        public string ModifiedByUserName { get; set; }
        public string ItemName { get; set; }
        public string ItemCode { get; set; }
        public string ItemClass { get; set; }
        public string AssetSerial { get; set; }
        public string Vendor { get; set; }
    }
}
