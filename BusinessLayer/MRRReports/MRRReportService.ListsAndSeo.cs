/*
 * Holds the IMRRReports members that pass their arguments on to other methods of the service, plus
 * the report list queries, report lookups and SEO and placeholder edits. The list queries are
 * built as IQueryable filters and finished either by ReportList, which is unpaged with the newest
 * publication first and the lowest cluster price, or by ListPage, which searches, counts, pages
 * and projects. The edits load a valid report and resolve placeholders using every valid
 * Placeholders row serialized to JSON, then save and report through the shared ResponseMessage.
 * GetAllReport and DataValueList both pack their filters into a ModelSearch for GetAllMRRReports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.RequestAndResponseModels.Request.ModelSearch;
using Newtonsoft.Json;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.MRRReports
{
    // The IMRRReports members that hand on to another method of the service, and the list, report-data, SEO and placeholder members.
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// CategoryId moves from the last argument to the first when passed on.
        /// </summary>
        public Task<Tuple<string, int>> GetReportListData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, long CategoryId)
            => GetMRRReports(CategoryId, SearchText, PageNumber, PageSize, OrderBy, OrderDir);

        public Task<string> Search(string SearchText) => MRRReportMainData(SearchText);

        public Task<string> GetReportSegmentDataById(long id) => GetMRRReportSegmentData(id);

        public Task<string> GetMapReportSegmentDataById(long id) => GetMRRReportEditData(id);

        public Task<string> GetReportDataByReportId(long id) => GetMRRReportListData(id);

        public Task<string> GetReportDataByLanguageId(long LanguageId) => GetMRRReportsList(LanguageId);

        public Task<string> GetReportDataById(long CategoryId) => GetMRRReportsByCategoryIdForSlider(CategoryId);

        public Task<string> GetHomePageReportDataById(long CategoryId) => GetAllReportByCategoryWise(CategoryId);

        public Task<string> GetSiteMapReportDataById(long CategoryId) => GetMRRReportsListBasedOnCategoryId(CategoryId);

        /// <summary>
        /// Each filter is passed on by name in a ModelSearch, so the order of the arguments here
        /// does not have to match the search model.
        /// </summary>
        public Task<Tuple<string, int>> GetAllReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, int Status, long LanguageId, long CategoryId, string SelectedClusters, string DataAvailabilitySelectionFields)
            => GetAllMRRReports(new ModelSearch { SearchText = SearchText, PageNumber = PageNumber, PageSize = PageSize, OrderBy = OrderBy, OrderDir = OrderDir, Status = Status, LanguageId = LanguageId, CategoryId = CategoryId, SelectedClusters = SelectedClusters, DataAvailabilitySelectionFields = DataAvailabilitySelectionFields });

        // The report list with its research data types.
        private static MRRReportsListData EnrichMRRReport(MRRReportsListData report, List<ReportResearchDataTypeMapping> researchMapping, List<ResearchDataType> researchDataTypes)
        {
            // A type is kept when any mapping in the list refers to its id. The mappings are not
            // filtered by report here, so the caller must pass only this report's mappings. For
            // types 1, 2 and 3 with mappings to 2, 2 and 3, the result is types 2 and 3, in the
            // order of researchDataTypes and without repeats.
            report.ResearchDataTypes = researchDataTypes.Where(r => researchMapping.Any(m => m.ResearchDataTypeId == r.ResearchDataTypeId)).ToList();
            return report;
        }

        // The admin's report list unpaged, with the filters of GetAllReport.
        public async Task<string> DataValueList(int Status, long LanguageId, long CategoryId, string Clusters, string DataAvailabilitySelectionFieldIds, string SearchData)
        {
            // Page 1 with PageSize int.MaxValue returns every match in one page. The skip is (1 -
            // 1) * int.MaxValue = 0, so the product cannot overflow. No OrderBy is given.
            var result = await GetAllMRRReports(new ModelSearch { SearchText = SearchData, PageNumber = 1, PageSize = int.MaxValue, Status = Status, LanguageId = LanguageId, CategoryId = CategoryId, SelectedClusters = Clusters, DataAvailabilitySelectionFields = DataAvailabilitySelectionFieldIds });
            ResponseMessage.IsSuccess = true;
            ResponseMessage.Data = result.Item1;
            // RecordsTotal carries the count of all matches next to the serialized list.
            ResponseMessage.RecordsTotal = result.Item2;
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> UpdateReportSEO(long ReportId, string MetaTitle, string MetaKeywords, string MetaDescription, string MetaTags, string DataSetTitle, string DataSetDescription, bool DataSetIsActive, string CanonicalUrl, string BreadCrumb, bool IsFollow, bool IsIndex, long LoginUserId)
        {
            // Only a report with IsValid true can be edited. A deleted one gives "not found".
            var report = await _context.MRRReports.Where(p => p.ReportId == ReportId && p.IsValid == true).FirstOrDefaultAsync();
            if (report != null)
            {
                // All valid placeholders are loaded once and serialized to a JSON string, which is
                // the form ReplacePlaceHoldersFields receives here.
                var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                // The text as entered, placeholders included, is kept in the Placeholder fields,
                // while the Meta fields get the resolved text. This lets the values be filled in
                // again later from the kept originals.
                report.PlaceholderMetaTitle = MetaTitle;
                report.PlaceholderMetaKeywords = MetaKeywords;
                report.PlaceholderMetaDescription = MetaDescription;
                report.MetaTitle = MetaTitle.ReplacePlaceHoldersFields(Placeholder);
                report.MetaKeywords = MetaKeywords.ReplacePlaceHoldersFields(Placeholder);
                report.MetaDescription = MetaDescription.ReplacePlaceHoldersFields(Placeholder);
                // Tags, data-set fields, canonical URL, breadcrumb and the follow and index flags
                // are stored as given, without placeholder replacement.
                report.MetaTags = MetaTags;
                report.DataSetTitle = DataSetTitle;
                report.DataSetDescription = DataSetDescription;
                report.DataSetIsActive = DataSetIsActive;
                report.CanonicalUrl = CanonicalUrl;
                report.BreadCrumb = BreadCrumb;
                report.IsFollow = IsFollow;
                report.IsIndex = IsIndex;
                report.ModifiedBy = LoginUserId;
                report.ModifiedDate = DateTime.UtcNow;
                _context.Update(report);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = report.SerializeObjectWithLoopHandling();
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report SEO");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report SEO");
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        // Fills the placeholders' values into the report's description.
        public async Task<string> UpdatePlaceholderDescription(long MRRReportId, long LoginUserId)
        {
            var report = await _context.MRRReports.Where(p => p.ReportId == MRRReportId && p.IsValid == true).FirstOrDefaultAsync();
            if (report != null)
            {
                var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                // Description is always rebuilt from PlaceholderDescription, so any direct edit to
                // Description is replaced by the freshly resolved text.
                report.Description = report.PlaceholderDescription.ReplacePlaceHoldersFields(Placeholder);
                report.ModifiedBy = LoginUserId;
                report.ModifiedDate = DateTime.UtcNow;
                _context.Update(report);
                // Only the first log row for the report is stamped with the user and time. When
                // none exists, no log row is created.
                var logs = await _context.ReportPlaceholderLogs.Where(p => p.ReportId == MRRReportId).FirstOrDefaultAsync();
                if (logs != null)
                {
                    logs.UpdateBy = LoginUserId;
                    logs.UpdatedDate = DateTime.UtcNow;
                    _context.Update(logs);
                }
                // One save writes the report and the log together, and any non-zero count is
                // success. Data returns the resolved description.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = report.Description;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report Description");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report Description");
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// This lists every valid report, whatever its status or active flag. The two cluster lists
        /// require active, published reports: ListByCluster matches the cluster's name, and
        /// ListByCountryCluster matches its id.
        /// </summary>
        public Task<string> List() => ReportList(_context.MRRReports.Where(p => p.IsValid == true));

        public Task<string> ListByCluster(string ClusterTitle) => ReportList(_context.MRRReports.Where(p => p.IsValid == true && p.IsActive == true && p.Status == (int)ModelLayer.DatabaseModels.Status.Publish && p.MRRCluster.ClusterName == ClusterTitle));

        public Task<string> ListByCountryCluster(long ClusterId) => ReportList(_context.MRRReports.Where(p => p.IsValid == true && p.IsActive == true && p.Status == (int)ModelLayer.DatabaseModels.Status.Publish && p.ClusterId == ClusterId));

        private async Task<string> ReportList(IQueryable<ModelLayer.DatabaseModels.MRRReports> reports)
        {
            // Reports are ordered newest PublishedDate first. Only the fields shown are read, plus
            // the category URL and cluster name.
            var list = await reports.OrderByDescending(p => p.PublishedDate).Select(p => new MRRReportsListData
            {
                ReportId = p.ReportId,
                Url = p.Url,
                Title = p.Title,
                LanguageId = p.LanguageId,
                CategoryUrl = p.Category.Url,
                PublishedDate = p.PublishedDate,
                ClusterId = p.ClusterId,
                ClusterName = p.MRRCluster.ClusterName,
                ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(m => (decimal?)m.ClusterPrice)
            }).ToListAsync();
            // An empty list is reported as a failure.
            if (list.Any())
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = list.SerializeObjectWithLoopHandling();
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Data");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        // A report for the website by its URL (any language) or by its id, with its cluster's license prices.
        public Task<string> GetURLReportData(string Url) => ReportData(p => p.Url == Url);

        /// <summary>
        /// GetReplortDataById uses the same lookup, keyed by ReportId instead of URL.
        /// </summary>
        public Task<string> GetReplortDataById(long ReportId) => ReportData(p => p.ReportId == ReportId);

        private async Task<string> ReportData(System.Linq.Expressions.Expression<Func<ModelLayer.DatabaseModels.MRRReports, bool>> predicate)
        {
            // The report is loaded with its category, language and cluster, and each cluster
            // license mapping carries its License. Only IsValid is checked, not IsActive or
            // Status, and the first match is returned.
            var data = await _context.MRRReports.AsNoTracking()
                .Include(p => p.Category)
                .Include(p => p.Language)
                .Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).ThenInclude(p => p.License)
                .Where(p => p.IsValid == true).Where(predicate).FirstOrDefaultAsync();
            if (data != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = data.SerializeObjectWithLoopHandling();
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        // The active reports of a type and status, paged.
        public async Task<Tuple<string, int>> GetAllActiveReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string ReportType, int Status)
        {
            // A null or empty ReportType adds no type filter, so active, valid reports of every
            // type with the given status are listed.
            var query = _context.MRRReports.Where(p => p.IsValid == true && p.IsActive == true && p.Status == Status
                && (string.IsNullOrEmpty(ReportType) || p.ReportType == ReportType));
            return await ListPage(query, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
        }

        // The reports whose placeholders were last filled in between the two dates (of the selected ones, if any), paged.
        public async Task<Tuple<string, int>> GetAllReportForBulkPlaceholder(List<long> SelectedReportIds, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, DateTime DateToFetchFrom, DateTime DateToFetchTo)
        {
            // A null or empty id list places no limit on which reports qualify. A report qualifies
            // when any of its placeholder log rows has an UpdatedDate within the two dates, both
            // ends included.
            var query = _context.MRRReports.Where(p => p.IsValid == true
                && (SelectedReportIds == null || !SelectedReportIds.Any() || SelectedReportIds.Contains(p.ReportId))
                && _context.ReportPlaceholderLogs.Any(l => l.ReportId == p.ReportId && l.UpdatedDate >= DateToFetchFrom && l.UpdatedDate <= DateToFetchTo));
            return await ListPage(query, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
        }

        private static async Task<Tuple<string, int>> ListPage(IQueryable<ModelLayer.DatabaseModels.MRRReports> query, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            if (string.IsNullOrWhiteSpace(OrderBy))
            {
                // ModifiedDate is the order used when none is given.
                OrderBy = "ModifiedDate";
            }
            if (!string.IsNullOrWhiteSpace(SearchText) && SearchText != "null")
            {
                // A blank search or the text "null" skips filtering. Otherwise the text is
                // matched, case-insensitively, against the report title or its category name.
                query = query.Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) || p.Category.CategoryName.ToLower().Contains(SearchText.ToLower()));
            }
            // The total is counted after the search but before paging. Page 2 with PageSize 25
            // skips 25 rows and returns rows 26 to 50.
            int TotalCount = await query.CountAsync();
            // Ordering and paging run on the database before the projection, so only the page's
            // rows are read, as list items carrying their category and cluster names.
            var reports = await query.OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                .Select(p => new MRRReportsListData
                {
                    ReportId = p.ReportId,
                    Category = p.Category.CategoryName,
                    Title = p.Title,
                    Url = p.Url,
                    PublishedDate = p.PublishedDate,
                    IsPublished = p.IsPublished,
                    ReportType = p.ReportType,
                    Status = p.Status,
                    CreatedDate = p.CreatedDate,
                    ModifiedDate = p.ModifiedDate,
                    ClusterId = p.ClusterId,
                    ClusterName = p.MRRCluster.ClusterName
                }).ToListAsync();
            return new Tuple<string, int>(reports.SerializeObjectWithLoopHandling(), TotalCount);
        }
    }
}
