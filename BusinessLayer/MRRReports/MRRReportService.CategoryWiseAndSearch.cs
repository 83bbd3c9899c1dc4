/*
 * Reads published content through the EF Core context and returns it as JSON envelopes.
 * GetAllReportByCategoryWise returns up to 14 of the newest valid, active, published reports in
 * one category. SearchReports matches a search text against the titles of reports, press releases,
 * blogs and insights in one language, and pages each of the four sets on its own. Both methods
 * fill the class's ResponseMessage member and then serialize it, so its Data is a JSON string
 * nested inside the outer JSON. Each query first runs an AnyAsync check with the same filter and
 * only then loads rows.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        public async Task<string> GetAllReportByCategoryWise(long CategoryId)
        {
            try
            {
                // Uses the same four filters as the query below, so when no report matches, the
                // caller gets a not-found error instead of an empty list.
                if (await _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).AnyAsync(p => p.CategoryId == CategoryId && p.IsValid == true && p.Status == (int)Status.Publish && p.IsActive == true))
                {
                    // Sorts newest first by PublishedDate and keeps at most 14 rows. ClusterPrice
                    // is the lowest price among the cluster's license mappings; mappings priced
                    // 500, 800 and 1200 give 500.
                    var data = await _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).Where(p => p.CategoryId == CategoryId && p.IsValid == true && p.Status == (int)Status.Publish && p.IsActive == true).OrderByDescending(p => p.PublishedDate).Take(14).Select(p => new MRRReportsListData()
                    {
                        ReportId = p.ReportId,
                        Url = p.Url,
                        Title = p.Title,
                        CategoryUrl = p.Category.Url,
                        PublishedDate = p.PublishedDate,
                        ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice)
                    }).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    // Ignoring reference loops keeps the serializer from stopping on objects that
                    // point back to each other.
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    // The "@Type" placeholder in the shared message template is replaced with
                    // "Report Data".
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Data");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> SearchReports(string SearchText, int PageIndex, int PageSize, long languageId)
        {
            try
            {
                // A section whose AnyAsync check finds nothing keeps the model's default values,
                // and the method still reports success.
                ReportDataModel reportData = new ReportDataModel();

                // Lowering both sides makes the match case-insensitive, and Contains makes it a
                // substring match, so "sol" matches "Solar Panels".
                if (await _context.MRRReports.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == (int)Status.Publish && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.Category).Include(p => p.MRRCluster.MRRClusterLicenseMapping).Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == (int)Status.Publish && p.IsActive == true && p.LanguageId == languageId);

                    // Counts before Skip/Take, so this is the total over all pages, not the size
                    // of the current page.
                    reportData.TotalReportsCount = resultQuery.Count();
                    // PageIndex starts at 1. With PageIndex 3 and PageSize 10, the query skips 20
                    // rows and returns rows 21 to 30. The same PageIndex and PageSize are applied
                    // to each of the four sections.
                    reportData.ReportData = await resultQuery.OrderByDescending(p => p.PublishedDate).Skip((PageIndex - 1) * PageSize).Take(PageSize).Select(p => new MRRReportsListData()
                    {
                        ReportId = p.ReportId,
                        Url = p.Url,
                        Title = p.Title,
                        CategoryUrl = p.Category.Url,
                        PublishedDate = p.PublishedDate,
                        ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice)
                    }).ToListAsync();
                }

                // Press releases are checked against their own PressReleaseStatus.Published value,
                // not the Status enum used for reports.
                if (await _context.PressReleases.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.PressReleases.Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published && p.IsActive == true && p.LanguageId == languageId);

                    // Like the report total, this counts all matching press releases before
                    // paging.
                    reportData.TotalPressCount = resultQuery.Count();
                    reportData.PressReleaseData = await resultQuery.OrderByDescending(p => p.PublishedDate).Skip((PageIndex - 1) * PageSize).Take(PageSize).Select(p => new PressReleaseListData()
                    {
                        PressReleaseId = p.PRId,
                        Url = p.Url,
                        Title = p.Title,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                if (await _context.Blogs.AnyAsync(p => p.BlogTitle.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.BlogStatus == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.Blogs.Where(p => p.BlogTitle.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.BlogStatus == 1 && p.IsActive == true && p.LanguageId == languageId);

                    // Counts every matching blog before paging.
                    reportData.TotalBlogsCount = resultQuery.Count();
                    reportData.BlogData = await resultQuery.OrderByDescending(p => p.PublishedDate).Skip((PageIndex - 1) * PageSize).Take(PageSize).Select(p => new BlogsListData()
                    {
                        BlogId = p.BlogID,
                        Url = p.BlogUrl,
                        Title = p.BlogTitle,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                if (await _context.Insights.AnyAsync(p => p.InsightTitle.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.Insights.Where(p => p.InsightTitle.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId);

                    // Counts every matching insight before paging.
                    reportData.TotalInsightsCount = resultQuery.Count();
                    reportData.InsightData = await resultQuery.OrderByDescending(p => p.PublishedDate).Skip((PageIndex - 1) * PageSize).Take(PageSize).Select(p => new InsightsListData()
                    {
                        InsightId = p.InsightID,
                        Url = p.InsightUrl,
                        Title = p.InsightTitle,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                // Success is set even when none of the four sections matched. In that case Data
                // holds only the model's defaults.
                ResponseMessage.IsSuccess = true;
                // The payload is serialized here and then again inside the envelope, so a caller
                // has to deserialize twice to reach the lists.
                ResponseMessage.Data = JsonConvert.SerializeObject(reportData);

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
