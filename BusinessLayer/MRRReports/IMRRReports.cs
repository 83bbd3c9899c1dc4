/*
 * Declares report operations. Add and Update take a CategoryIdMapping string beside the model, and
 * separate calls handle SEO and placeholder updates, graphs, segments, FAQs, clusters, cloning and
 * find-and-replace. Further calls map reports to press releases and articles, delete and restore,
 * and run several paged queries.
 */
using DataLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;
using System.Net.Http;

namespace BusinessLayer.MRRReports
{
    public partial interface IMRRReports
    {
        /// <summary>
        /// CategoryIdMapping travels as a separate string beside the report model rather than
        /// inside MRRReports.
        /// </summary>
        Task<string> Add(ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId);
        /// <summary>
        /// The graph's Data arrives as one string, with TypeId and the two axis titles passed
        /// separately.
        /// </summary>
        Task<string> AddGraph(string GraphTitle, long ReportId, int TypeId, string XTitle, string YTitle, string Data, long LoginUserId);
        /// <summary>
        /// Takes a parameter named CategoryId despite reading as a report lookup.
        /// </summary>
        Task<string> GetReportDataById(long CategoryId);
        Task<string> GetReportDataByLanguageId(long LanguageId);
        Task<string> GetHomePageReportDataById(long CategoryId);
        Task<string> GetSiteMapReportDataById(long CategoryId);
        Task<string> Update(ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId);
        /// <summary>
        /// Every SEO field arrives as a positional argument matching the model's Meta, DataSet,
        /// CanonicalUrl, BreadCrumb, IsFollow and IsIndex fields; IsFollow and IsIndex sit side by
        /// side, so swapping them compiles unnoticed.
        /// </summary>
        Task<string> UpdateReportSEO(long ReportId, string MetaTitle, string MetaKeywords, string MetaDescription, string MetaTags, string DataSetTitle, string DataSetDescription, bool DataSetIsActive, string CanonicalUrl, string BreadCrumb, bool IsFollow, bool IsIndex, long LoginUserId);
        Task<string> UpdatePlaceholderDescription(long MRRReportId, long LoginUserId);
        Task<string> List();
        /// <summary>
        /// Status, LanguageId and CategoryId are numbers, while the clusters, field ids and search
        /// are passed as strings.
        /// </summary>
        Task<string> DataValueList(int Status, long LanguageId, long CategoryId, string Clusters, string DataAvailabilitySelectionFieldIds, string SearchData);
        Task<string> ListByCluster(string ClusterTitle);
        Task<string> ListByCountryCluster(long ClusterId);
        /// <summary>
        /// Two overloads: one selects by LanguageId, CategoryId and a cluster string, the other by
        /// an explicit list of report ids.
        /// </summary>
        Task<string> DataForMetaDataDownload(int LanguageId, int CategoryId, string SelectedClusters);
        Task<string> DataForMetaDataDownload(List<long> SelectedReportId);
        /// <summary>
        /// Takes the same list-of-ids form as the second DataForMetaDataDownload overload.
        /// </summary>
        Task<string> FncUpdatePlaceholder(List<long> SelectedReportId, long LoginUserId);
        Task<string> GetURLReportData(string Url);
        Task<string> GetReplortDataById(long ReportId);
        Task<string> GetDataById(long id);
        Task<string> GetReportDataByReportId(long id);
        Task<string> GetMapReportSegmentDataById(long id);
        Task<string> GetReportSegmentDataById(long id);
        Task<string> GetGraphsDataById(long id);
        Task<string> MRRFaqsList(long id);
        Task<string> GetFaqByDataById(long FaqId);
        Task<string> MapCluster(long ReportId, long ClusterId, long registrationID);
        /// <summary>
        /// Takes ReportSegmentationDataMappingId in addition to the arguments of
        /// AddAndUpdateMapSegmentationData.
        /// </summary>
        Task<string> AddAndUpdateSegmentationData(long ReportSegmentationDataMappingId, long ReportId, long SegmentationSelectId, string SegmentationType, long registrationID);
        Task<string> AddAndUpdateMapSegmentationData(long ReportId, long SegmentationSelectId, string SegmentationType, long registrationID);
        Task<string> CloneCluster(long ReportId, long LanguageId, long LoginUserId);
        /// <summary>
        /// FindText and ReplaceText are both strings, so their order matters.
        /// </summary>
        Task<string> FindReplaceTextFromReport(long ReportId, string FindText, string ReplaceText, long LoginUserId);
        /// <summary>
        /// PrId and ReportId are both long; swapping them still compiles.
        /// </summary>
        Task<string> MapReport(long PrId, long ReportId);
        Task<string> MapArticle(long ArticleID, long ReportId);
        /// <summary>
        /// Delete, SegmentDelete and RestoreReport share the signature of an id followed by
        /// LoginUserId.
        /// </summary>
        Task<string> Delete(long Id, long LoginUserId);
        Task<string> SegmentDelete(long Id, long LoginUserId);
        Task<string> RestoreReport(long Id, long LoginUserId);
        void MapFileUrlWithPressRelease(long Id, string FileUrl);
        /// <summary>
        /// Needs both Url and LanguageCode.
        /// </summary>
        Task<string> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode);
        /// <summary>
        /// The widest query: Id, search and paging, then Status, LanguageId, CategoryId,
        /// SelectedClusters and DataAvailabilitySelectionFields.
        /// </summary>
        Task<Tuple<string, int>> GetAllReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, int Status, long LanguageId, long CategoryId, string SelectedClusters, string DataAvailabilitySelectionFields);
        Task<Tuple<string, int>> GetAllThrashreport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, int Status, long LanguageId);
        Task<Tuple<string, int>> GetAllActiveReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string ReportType, int Status);
        /// <summary>
        /// Takes a list of report ids and a DateToFetchFrom and DateToFetchTo range; both dates are
        /// non-nullable, so a range is always passed.
        /// </summary>
        Task<Tuple<string, int>> GetAllReportForBulkPlaceholder(List<long> SelectedReportIds, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, DateTime DateToFetchFrom, DateTime DateToFetchTo);
        Task<string> Search(string SearchText);
        Task<Tuple<string, int>> GetReportListData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, long CategoryId);
        Task<Tuple<string, int>> GetAllPricingReport(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string ReportType);
        Task<string> GetResearchDataTypeForDropDown();
    }
}
