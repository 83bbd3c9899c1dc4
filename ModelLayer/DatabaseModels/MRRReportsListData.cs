/*
 * Gathers the flat row and result types used when listing reports, press releases, blogs and
 * insights, plus small enums. MRRReportsListData is a wide row with many nullable fields;
 * ReportDataModel bundles full entity lists, counts and these row lists into one result. The enums
 * each define a single named value, and two enums named Status sit in different namespaces.
 */
using System;
using System.Collections.Generic;

namespace ModelLayer.DatabaseModels
{
    // Rows of the report lists (not a table).
    public class MRRReportsListData
    {
        public long ReportId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Category { get; set; }
        public string CategoryUrl { get; set; }
        public string Publisher { get; set; }
        public long LanguageId { get; set; }
        public DateTime PublishedDate { get; set; }
        public bool IsPublished { get; set; }
        public string ReportType { get; set; }
        public int Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// The cluster fields are nullable so a row can hold a report with no cluster.
        /// </summary>
        public long? ClusterId { get; set; }
        public string ClusterName { get; set; }
        public decimal? ClusterPrice { get; set; }
        public string RegistrationName { get; set; }
        /// <summary>
        /// ResearchDataTypes has no initializer and stays null until a caller assigns a list.
        /// </summary>
        public List<ResearchDataType> ResearchDataTypes { get; set; }
        public long Id { get; set; }
        public string AssetSerial { get; set; }
        public string AssetWebPage { get; set; }
        public string AssetVendorPartNumber { get; set; }
        public string AssetXPartNumber { get; set; }
        public string CreatedByUserName { get; set; }
        public string CreatedByRoleName { get; set; }
        public string AssetMSGCode { get; set; }
        public string ItemCode { get; set; }
        /// <summary>
        /// The item and asset fields are nullable longs and decimals, so missing values stay null
        /// rather than zero.
        /// </summary>
        public long? ItemId { get; set; }
        public string ItemName { get; set; }
        public decimal? Quantity { get; set; }
        public string Reason { get; set; }
        public long? AssetClassCodeId { get; set; }
        public string AssetClassCode { get; set; }
        public long? AssetClassId { get; set; }
        public long? AssetHierarchyId { get; set; }
        public long? ItemAssetId { get; set; }
        public string AssetNumber { get; set; }
        public long? AssetId { get; set; }
        public long? PictureId { get; set; }
        public long? CategoryId { get; set; }
        public long? SubCategoryId { get; set; }
        public long? VendorId { get; set; }
        public long? CreatedById { get; set; }
        public long? ModifiedById { get; set; }
        /// <summary>
        /// IsDeleted is a plain bool here, separate from the IsValid flag the stored entities
        /// carry.
        /// </summary>
        public bool IsDeleted { get; set; }
        public string ItemClass { get; set; }
        public string ItemGroup { get; set; }
        public long? LocationId { get; set; }
        public string PrimaryCode { get; set; }
        public string Vendor { get; set; }
        public string RuleInfo { get; set; }
    }

    /// <summary>
    /// This and the next two row types share one shape: an id, URL, title and published date.
    /// </summary>
    public class PressReleaseListData
    {
        public long PressReleaseId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public DateTime PublishedDate { get; set; }
    }

    public class BlogsListData
    {
        public long BlogId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public DateTime PublishedDate { get; set; }
    }

    public class InsightsListData
    {
        public long InsightId { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
        public DateTime PublishedDate { get; set; }
    }

    // The website's search answer: reports, press releases, blogs and insights.
    public class ReportDataModel
    {
        /// <summary>
        /// The result carries both full entity lists (Reports, PressReleases, Blog, Insights) and
        /// lighter row lists; every list starts null.
        /// </summary>
        public List<MRRReports> Reports { get; set; }
        public List<PressRelease> PressReleases { get; set; }
        public List<Blogs> Blog { get; set; }
        public List<Insights> Insights { get; set; }
        /// <summary>
        /// Each Total count is stored apart from its list, so nothing here makes it equal the list
        /// length.
        /// </summary>
        public int TotalReportsCount { get; set; }
        public List<MRRReportsListData> ReportData { get; set; }
        public int TotalPressCount { get; set; }
        public List<PressReleaseListData> PressReleaseData { get; set; }
        public int TotalBlogsCount { get; set; }
        public List<BlogsListData> BlogData { get; set; }
        public int TotalInsightsCount { get; set; }
        public List<InsightsListData> InsightData { get; set; }
    }

    /// <summary>
    /// Only Draft = 2 is named; other status numbers have no name here.
    /// </summary>
    public enum MRRReportStatusEnum
    {
        Draft = 2
    }

    // URLMapping.Type of each kind of page.
    public enum URLRedirectTypeEnum
    {
        /// <summary>
        /// MRRReports = 2 matches the report value given in the Type enum's comment.
        /// </summary>
        MRRReports = 2
    }

    /// <summary>
    /// This Status, with Publish = 1, lives in ModelLayer.DatabaseModels; another Status, with
    /// Approved = 1, sits in ModelLayer.Model.MReport, so code importing both namespaces must
    /// qualify the name.
    /// </summary>
    public enum Status
    {
        Publish = 1
    }
}

namespace ModelLayer.Model.MReport
{
    public enum Status
    {
        Approved = 1
    }
}
