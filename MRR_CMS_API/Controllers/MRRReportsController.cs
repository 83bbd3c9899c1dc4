/*
 * Serves report records under api/MRRReports. It covers creation and editing, SEO and placeholder
 * updates, graphs, segments, FAQs, cluster cloning, find-and-replace, links to press releases and
 * articles, delete and restore, and several paged listings. Most actions forward their arguments
 * to IMRRReports in declared order and return the awaited string as raw application/json. Paged
 * actions instead receive a pair from the service and wrap it as an object with Data and
 * TotalCount. The single upload action first stores the file through IFileUpload with the injected
 * options, and only then records the returned URL against a report.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.MRRReports;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MRRReportsController : ControllerBase
    {
        private readonly IMRRReports _reports;
        private readonly IFileUpload _fileUpload;
        /// <summary>
        /// Held only to hand to UploadToAWS; the controller never reads its Value itself.
        /// </summary>
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        /// <summary>
        /// All three dependencies come from the DI container and nothing is checked here, so a
        /// missing registration fails when the controller is activated, before any action runs.
        /// </summary>
        public MRRReportsController(IMRRReports reports, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _reports = reports; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// The report is the JSON body, while CategoryIdMapping and LoginUserId come from the query
        /// string. The mapping string is passed through uninterpreted.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId)
            => Content(await _reports.Add(mRRReports, CategoryIdMapping, LoginUserId), "application/json");

        /// <summary>
        /// Every argument here, including the Data payload, binds from the query string, so the
        /// graph data travels in the URL rather than a body. An omitted TypeId binds as 0.
        /// </summary>
        [HttpPost("AddGraph")]
        public async Task<IActionResult> AddGraph(string GraphTitle, long ReportId, int TypeId, string XTitle, string YTitle, string Data, long LoginUserId)
            => Content(await _reports.AddGraph(GraphTitle, ReportId, TypeId, XTitle, YTitle, Data, LoginUserId), "application/json");

        [HttpGet("GetReportDataById")]
        public async Task<IActionResult> GetReportDataById(long CategoryId)
            => Content(await _reports.GetReportDataById(CategoryId), "application/json");

        [HttpGet("GetReportDataByLanguageId")]
        public async Task<IActionResult> GetReportDataByLanguageId(long LanguageId)
            => Content(await _reports.GetReportDataByLanguageId(LanguageId), "application/json");

        [HttpGet("GetHomePageReportDataById")]
        public async Task<IActionResult> GetHomePageReportDataById(long CategoryId)
            => Content(await _reports.GetHomePageReportDataById(CategoryId), "application/json");

        [HttpGet("GetSiteMapReportDataById")]
        public async Task<IActionResult> GetSiteMapReportDataById(long CategoryId)
            => Content(await _reports.GetSiteMapReportDataById(CategoryId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId)
            => Content(await _reports.Update(mRRReports, CategoryIdMapping, LoginUserId), "application/json");

        /// <summary>
        /// All thirteen values bind from the query string. DataSetIsActive, IsFollow and IsIndex
        /// bind as false when absent, so a caller must send each flag explicitly to pass true.
        /// </summary>
        [HttpPost("UpdateReportSEO")]
        public async Task<IActionResult> UpdateReportSEO(long ReportId, string MetaTitle, string MetaKeywords, string MetaDescription, string MetaTags, string DataSetTitle, string DataSetDescription, bool DataSetIsActive, string CanonicalUrl, string BreadCrumb, bool IsFollow, bool IsIndex, long LoginUserId)
            => Content(await _reports.UpdateReportSEO(ReportId, MetaTitle, MetaKeywords, MetaDescription, MetaTags, DataSetTitle, DataSetDescription, DataSetIsActive, CanonicalUrl, BreadCrumb, IsFollow, IsIndex, LoginUserId), "application/json");

        [HttpPost("UpdatePlaceholderDescription")]
        public async Task<IActionResult> UpdatePlaceholderDescription(long MRRReportId, long LoginUserId)
            => Content(await _reports.UpdatePlaceholderDescription(MRRReportId, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _reports.List(), "application/json");

        /// <summary>
        /// Clusters and DataAvailabilitySelectionFieldIds arrive as single strings and reach the
        /// service unsplit; any list format inside them is handled there.
        /// </summary>
        [HttpGet("DataValueList")]
        public async Task<IActionResult> DataValueList(int Status, long LanguageId, long CategoryId, string Clusters, string DataAvailabilitySelectionFieldIds, string SearchData)
            => Content(await _reports.DataValueList(Status, LanguageId, CategoryId, Clusters, DataAvailabilitySelectionFieldIds, SearchData), "application/json");

        [HttpGet("ListByCluster")]
        public async Task<IActionResult> ListByCluster(string ClusterTitle)
            => Content(await _reports.ListByCluster(ClusterTitle), "application/json");

        [HttpGet("ListByCountryCluster")]
        public async Task<IActionResult> ListByCountryCluster(long ClusterId)
            => Content(await _reports.ListByCountryCluster(ClusterId), "application/json");

        /// <summary>
        /// Shares its route with the POST below, and ASP.NET Core tells the two apart by HTTP
        /// method. This GET filters by int language and category ids plus a clusters string, while
        /// the POST works from an explicit id list.
        /// </summary>
        [HttpGet("DataForMetaDataDownload")]
        public async Task<IActionResult> DataForMetaDataDownload(int LanguageId, int CategoryId, string SelectedClusters)
            => Content(await _reports.DataForMetaDataDownload(LanguageId, CategoryId, SelectedClusters), "application/json");

        /// <summary>
        /// The ids are read from a JSON array body such as [12, 40]. An empty array is forwarded as
        /// an empty list, and a missing body is rejected with 400 by the [ApiController]
        /// model-state check before the service is called.
        /// </summary>
        [HttpPost("DataForMetaDataDownload")]
        public async Task<IActionResult> DataForMetaDataDownload([FromBody] List<long> SelectedReportId)
            => Content(await _reports.DataForMetaDataDownload(SelectedReportId), "application/json");

        /// <summary>
        /// Combines a JSON array body of report ids with LoginUserId from the query string.
        /// </summary>
        [HttpPost("FncUpdatePlaceholder")]
        public async Task<IActionResult> FncUpdatePlaceholder([FromBody] List<long> SelectedReportId, long LoginUserId)
            => Content(await _reports.FncUpdatePlaceholder(SelectedReportId, LoginUserId), "application/json");

        /// <summary>
        /// Url is a query value, so a URL containing ? or &amp; must be percent-encoded by the
        /// caller to arrive whole.
        /// </summary>
        [HttpGet("GetURLReportData")]
        public async Task<IActionResult> GetURLReportData(string Url)
            => Content(await _reports.GetURLReportData(Url), "application/json");

        [HttpGet("GetReplortDataById")]
        public async Task<IActionResult> GetReplortDataById(long ReportId)
            => Content(await _reports.GetReplortDataById(ReportId), "application/json");

        /// <summary>
        /// Query keys match parameter names case-insensitively, so both ?id= and ?Id= bind here. A
        /// non-numeric value is rejected with 400 before the service is reached.
        /// </summary>
        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long id)
            => Content(await _reports.GetDataById(id), "application/json");

        [HttpGet("GetReportDataByReportId")]
        public async Task<IActionResult> GetReportDataByReportId(long id)
            => Content(await _reports.GetReportDataByReportId(id), "application/json");

        [HttpGet("GetMapReportSegmentDataById")]
        public async Task<IActionResult> GetMapReportSegmentDataById(long id)
            => Content(await _reports.GetMapReportSegmentDataById(id), "application/json");

        [HttpGet("GetReportSegmentDataById")]
        public async Task<IActionResult> GetReportSegmentDataById(long id)
            => Content(await _reports.GetReportSegmentDataById(id), "application/json");

        [HttpGet("GetGraphsDataById")]
        public async Task<IActionResult> GetGraphsDataById(long id)
            => Content(await _reports.GetGraphsDataById(id), "application/json");

        [HttpGet("MRRFaqsList")]
        public async Task<IActionResult> MRRFaqsList(long id)
            => Content(await _reports.MRRFaqsList(id), "application/json");

        [HttpGet("GetFaqByDataById")]
        public async Task<IActionResult> GetFaqByDataById(long FaqId)
            => Content(await _reports.GetFaqByDataById(FaqId), "application/json");

        /// <summary>
        /// registrationID binds from the query like LoginUserId elsewhere and is forwarded as the
        /// last argument.
        /// </summary>
        [HttpPost("MapCluster")]
        public async Task<IActionResult> MapCluster(long ReportId, long ClusterId, long registrationID)
            => Content(await _reports.MapCluster(ReportId, ClusterId, registrationID), "application/json");

        /// <summary>
        /// The mapping id is sent first alongside the report, selection and type. Any choice
        /// between adding and updating is made by the service, not in this action.
        /// </summary>
        [HttpPost("AddAndUpdateSegmentationData")]
        public async Task<IActionResult> AddAndUpdateSegmentationData(long ReportSegmentationDataMappingId, long ReportId, long SegmentationSelectId, string SegmentationType, long registrationID)
            => Content(await _reports.AddAndUpdateSegmentationData(ReportSegmentationDataMappingId, ReportId, SegmentationSelectId, SegmentationType, registrationID), "application/json");

        [HttpPost("AddAndUpdateMapSegmentationData")]
        public async Task<IActionResult> AddAndUpdateMapSegmentationData(long ReportId, long SegmentationSelectId, string SegmentationType, long registrationID)
            => Content(await _reports.AddAndUpdateMapSegmentationData(ReportId, SegmentationSelectId, SegmentationType, registrationID), "application/json");

        [HttpPost("CloneCluster")]
        public async Task<IActionResult> CloneCluster(long ReportId, long LanguageId, long LoginUserId)
            => Content(await _reports.CloneCluster(ReportId, LanguageId, LoginUserId), "application/json");

        /// <summary>
        /// FindText and ReplaceText are query values, so the caller must URL-encode them. An
        /// unencoded + decodes to a space, and an unencoded &amp; splits the value.
        /// </summary>
        [HttpPost("FindReplaceTextFromReport")]
        public async Task<IActionResult> FindReplaceTextFromReport(long ReportId, string FindText, string ReplaceText, long LoginUserId)
            => Content(await _reports.FindReplaceTextFromReport(ReportId, FindText, ReplaceText, LoginUserId), "application/json");

        [HttpPost("MapReport")]
        public async Task<IActionResult> MapReport(long PrId, long ReportId)
            => Content(await _reports.MapReport(PrId, ReportId), "application/json");

        [HttpPost("MapArticle")]
        public async Task<IActionResult> MapArticle(long ArticleID, long ReportId)
            => Content(await _reports.MapArticle(ArticleID, ReportId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _reports.Delete(Id, LoginUserId), "application/json");

        [HttpPost("SegmentDelete")]
        public async Task<IActionResult> SegmentDelete(long Id, long LoginUserId)
            => Content(await _reports.SegmentDelete(Id, LoginUserId), "application/json");

        [HttpPost("RestoreReport")]
        public async Task<IActionResult> RestoreReport(long Id, long LoginUserId)
            => Content(await _reports.RestoreReport(Id, LoginUserId), "application/json");

        [HttpGet("GetURLMappingByUrlAndLanguage")]
        public async Task<IActionResult> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode)
            => Content(await _reports.GetURLMappingByUrlAndLanguage(Url, LanguageCode), "application/json");

        /// <summary>
        /// The service returns a pair. Item1 becomes Data and Item2 becomes TotalCount in an
        /// anonymous object that the JSON output formatter serializes, so unlike the Content
        /// actions this payload is re-encoded. Under default settings the keys appear as data and
        /// totalCount.
        /// </summary>
        [HttpGet("GetAllReport")]
        public async Task<IActionResult> GetAllReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, int Status, long LanguageId, long CategoryId, string SelectedClusters, string DataAvailabilitySelectionFields)
        {
            // Paging values are forwarded untouched: PageNumber=2&PageSize=25 reaches the service
            // as 2 and 25, and any offset arithmetic happens there.
            var result = await _reports.GetAllReport(Id, SearchText, PageNumber, PageSize, OrderBy, OrderDir, Status, LanguageId, CategoryId, SelectedClusters, DataAvailabilitySelectionFields);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Uses the same Data/TotalCount wrapping as GetAllReport, without the category, cluster or
        /// availability filters.
        /// </summary>
        [HttpGet("GetAllThrashreport")]
        public async Task<IActionResult> GetAllThrashreport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, int Status, long LanguageId)
        {
            var result = await _reports.GetAllThrashreport(Id, SearchText, PageNumber, PageSize, OrderBy, OrderDir, Status, LanguageId);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetAllActiveReport")]
        public async Task<IActionResult> GetAllActiveReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string ReportType, int Status)
        {
            var result = await _reports.GetAllActiveReport(Id, SearchText, PageNumber, PageSize, OrderBy, OrderDir, ReportType, Status);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// This is a POST only because the selected ids come in the JSON body. Paging, sort and
        /// date values still come from the query string, and an omitted DateToFetchFrom or
        /// DateToFetchTo binds as DateTime.MinValue.
        /// </summary>
        [HttpPost("GetAllReportForBulkPlaceholder")]
        public async Task<IActionResult> GetAllReportForBulkPlaceholder([FromBody] List<long> SelectedReportIds, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, DateTime DateToFetchFrom, DateTime DateToFetchTo)
        {
            var result = await _reports.GetAllReportForBulkPlaceholder(SelectedReportIds, SearchText, PageNumber, PageSize, OrderBy, OrderDir, DateToFetchFrom, DateToFetchTo);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("Search")]
        public async Task<IActionResult> Search(string SearchText)
            => Content(await _reports.Search(SearchText), "application/json");

        [HttpGet("GetReportListData")]
        public async Task<IActionResult> GetReportListData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, long CategoryId)
        {
            var result = await _reports.GetReportListData(SearchText, PageNumber, PageSize, OrderBy, OrderDir, CategoryId);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetAllPricingReport")]
        public async Task<IActionResult> GetAllPricingReport(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string ReportType)
        {
            var result = await _reports.GetAllPricingReport(SearchText, PageNumber, PageSize, OrderBy, OrderDir, ReportType);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Also wraps a returned pair as Data and TotalCount, although it takes no paging
        /// arguments.
        /// </summary>
        [HttpGet("GetMRRReportsListCount")]
        public async Task<IActionResult> GetMRRReportsListCount(int Status, string searchText, string ReportType)
        {
            var result = await _reports.GetMRRReportsListCount(Status, searchText, ReportType);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// The paging values are declared in a different order from the other list actions. This
        /// matters only for the service call, because query binding is by name.
        /// </summary>
        [HttpGet("GetMRRReportsList")]
        public async Task<IActionResult> GetMRRReportsList(int Status, string ReportType, string SearchText, string OrderBy, string OrderDir, int PageNumber, int PageSize)
        {
            var result = await _reports.GetMRRReportsList(Status, ReportType, SearchText, OrderBy, OrderDir, PageNumber, PageSize);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetResearchDataTypeForDropDown")]
        public async Task<IActionResult> GetResearchDataTypeForDropDown()
            => Content(await _reports.GetResearchDataTypeForDropDown(), "application/json");

        /// <summary>
        /// Runs synchronously. UploadToAWS is called with the options and the fixed string
        /// mrrreports, and the URL it returns is then stored against report Id.
        /// </summary>
        [HttpPost("MapFileUrlWithPressRelease")]
        public IActionResult MapFileUrlWithPressRelease([FromForm] IFormFile file, long Id)
        {
            // The upload runs first so that a URL exists to map. If the upload throws, no mapping
            // is attempted.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "mrrreports");
            _reports.MapFileUrlWithPressRelease(Id, url);
            // The response is the URL from the upload step; the mapping call's result is not part
            // of it.
            return Ok(url);
        }
    }
}
