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
        public long? ClusterId { get; set; }
        public string ClusterName { get; set; }
        public decimal? ClusterPrice { get; set; }
        public string RegistrationName { get; set; }
        public List<ResearchDataType> ResearchDataTypes { get; set; }
    }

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
        public List<MRRReports> Reports { get; set; }
        public List<PressRelease> PressReleases { get; set; }
        public List<Blogs> Blog { get; set; }
        public List<Insights> Insights { get; set; }
        public int TotalReportsCount { get; set; }
        public List<MRRReportsListData> ReportData { get; set; }
        public int TotalPressCount { get; set; }
        public List<PressReleaseListData> PressReleaseData { get; set; }
        public int TotalBlogsCount { get; set; }
        public List<BlogsListData> BlogData { get; set; }
        public int TotalInsightsCount { get; set; }
        public List<InsightsListData> InsightData { get; set; }
    }

    public enum MRRReportStatusEnum
    {
        Draft = 2
    }

    // URLMapping.Type of each kind of page.
    public enum URLRedirectTypeEnum
    {
        MRRReports = 2
    }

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
