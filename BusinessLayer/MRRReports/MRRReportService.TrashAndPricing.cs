/*
 * Serves two paged report listings and returns each page as serialized JSON paired with the total
 * number of matching rows. The trash listing reads reports with IsValid false and filters them by
 * title or category text. Status and language narrow it only when both are positive, and each
 * report on the page gets its valid research data types attached. The pricing listing reads
 * published, active, valid English reports in one cluster whose titles mention pricing, and trims
 * the title down to the text before that phrase. Both methods count first and then fetch one page
 * through the same filter, so the count covers all pages.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// Returns one page of reports with IsValid false plus the count of every such report. The
        /// status and language filters apply only when Status and LanguageId are both positive.
        /// Otherwise only the IsValid and search conditions filter, so any status or language
        /// matches.
        /// </summary>
        public async Task<Tuple<string, int>> GetAllThrashreport(long Id, string SearchText, int PageNumber, int PageSize,
            string OrderBy, string OrderDir, int Status, long LanguageId)
        {
            try
            {
                // A blank OrderBy falls back to sorting by ModifiedDate.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }

                // Whitespace-only search text is reduced to empty, and Contains("") matches every
                // title and category.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }

                int TotalCount = 0;
                List<MRRReportsListData> report = new();
                // This is true for empty text and for any text other than the literal "null". When
                // it is false, each field is compared with its own value, so the search condition
                // passes every row.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                if (Status > 0 && LanguageId > 0)
                {
                    // The count uses the same filter as the page query below, but without paging,
                    // so TotalCount is the total across all pages.
                    TotalCount = await _context.MRRReports
                                .Include(p => p.Registration)
                                .Include(p => p.Category)
                                .Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                .Where(p => p.Status == Status && p.IsValid == false && p.LanguageId == LanguageId &&
                                (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) ||
                                                    p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower())))
                                .CountAsync();
                    // Ordering comes before Skip/Take so each page is a slice of the ordered set.
                    // Pages are 1-based: PageNumber 3 with PageSize 10 skips 20 rows and takes 10.
                    report = await _context.MRRReports
                                   .Include(p => p.Registration)
                                   .Include(p => p.Category)
                                   .Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                   .Where(p => p.Status == Status && p.IsValid == false && p.LanguageId == LanguageId &&
                                   (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) ||
                                                       p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower())))
                                   .AsQueryable()
                                   .OrderBy(OrderBy, OrderDir)
                                   .Skip((PageNumber - 1) * PageSize)
                                   .Take(PageSize)
                                   .Select(p => new MRRReportsListData
                                   {
                                       ReportId = p.ReportId,
                                       Category = p.Category.CategoryName,
                                       Title = p.Title,
                                       PublishedDate = p.PublishedDate,
                                       IsPublished = p.IsPublished,
                                       ReportType = p.ReportType,
                                       Status = p.Status,
                                       CreatedDate = p.CreatedDate,
                                       ModifiedDate = p.ModifiedDate,
                                       ClusterId = p.ClusterId,
                                       ClusterName = p.MRRCluster.ClusterName,
                                       RegistrationName = p.Registration.Name
                                   })
                                   .ToListAsync();
                }
                else
                {
                    // The same count as above, but without the status and language conditions.
                    TotalCount = await _context.MRRReports
                                .Include(p => p.Registration)
                                .Include(p => p.Category)
                                .Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                .Where(p => p.IsValid == false &&
                                (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) ||
                                                    p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower())))
                                .CountAsync();
                    // The same page query as the filtered branch, without the status and language
                    // conditions.
                    report = await _context.MRRReports
                                   .Include(p => p.Registration)
                                   .Include(p => p.Category)
                                   .Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                   .Where(p => p.IsValid == false &&
                                   (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) ||
                                                       p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower())))
                                   .AsQueryable()
                                   .OrderBy(OrderBy, OrderDir)
                                   .Skip((PageNumber - 1) * PageSize)
                                   .Take(PageSize)
                                   .Select(p => new MRRReportsListData
                                   {
                                       ReportId = p.ReportId,
                                       Category = p.Category.CategoryName,
                                       Title = p.Title,
                                       PublishedDate = p.PublishedDate,
                                       IsPublished = p.IsPublished,
                                       ReportType = p.ReportType,
                                       Status = p.Status,
                                       CreatedDate = p.CreatedDate,
                                       ModifiedDate = p.ModifiedDate,
                                       ClusterId = p.ClusterId,
                                       ClusterName = p.MRRCluster.ClusterName,
                                       RegistrationName = p.Registration.Name
                                   })
                                   .ToListAsync();

                }
                // Research data types are loaded for the whole page in two queries rather than one
                // query per report. When the page is empty, these lists stay empty and every
                // report loop is skipped.
                var reportIds = report.Select(r => r.ReportId).ToList();

                // Only valid mapping rows count, so a report whose mappings are all invalid ends
                // up with an empty ResearchDataTypes list.
                var reportResearchDataMappingList = await _context.ReportResearchDataTypeMapping
                    .Where(p => reportIds.Contains(p.ReportId) && p.IsValid)
                    .ToListAsync();

                // Distinct keeps each type id once when several reports on the page share a type.
                var researchDataTypeIds = reportResearchDataMappingList
                    .Select(m => m.ResearchDataTypeId)
                    .Distinct()
                    .ToList();

                var researchDataTypes = await _context.ResearchDataTypes
                    .Where(r => researchDataTypeIds.Contains(r.ResearchDataTypeId))
                    .ToListAsync();

                // Each report receives only the types whose ids appear in its own mapping rows,
                // matched in memory against the lists already loaded.
                foreach (var reportitem in report)
                {
                    var mappedIds = reportResearchDataMappingList
                        .Where(m => m.ReportId == reportitem.ReportId)
                        .Select(m => m.ResearchDataTypeId)
                        .ToList();

                    reportitem.ResearchDataTypes = researchDataTypes
                        .Where(r => mappedIds.Contains(r.ResearchDataTypeId))
                        .ToList();
                }



                // The first item is the page as JSON and the second is the count from before
                // paging.
                return new Tuple<string, int>(report.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }
        /// <summary>
        /// Lists published pricing reports for the cluster whose name equals ReportType. The total
        /// count covers all matching rows before paging.
        /// </summary>
        public async Task<Tuple<string, int>> GetAllPricingReport(string SearchText, int PageNumber, int PageSize,
            string OrderBy, string OrderDir, string ReportType)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "Title";
                }
                // Search text is lowercased once here, and null becomes empty, which skips the
                // title filter below.
                SearchText = SearchText?.ToLower() ?? string.Empty;
                // This runs synchronously. If no valid "en" language row exists, languageId is 0
                // and only reports stored with LanguageId 0 can match.
                var languageId = _context.Languages
                 .Where(p => p.LanguageCode == "en" && p.IsValid)
                 .Select(p => p.LanguageID)
                 .FirstOrDefault();
                // The projection fills only ReportId, Url and Title, so nothing else on these
                // entities is populated.
                var query = _context.MRRReports
                    .Include(p => p.MRRCluster)
                    .Where(p => p.Status == (int)Status.Publish && p.LanguageId == languageId && p.IsValid
                                && p.IsActive && p.MRRCluster.ClusterName == ReportType)
                    .Select(p => new ModelLayer.DatabaseModels.MRRReports
                    {
                        ReportId = p.ReportId,
                        Url = p.Url,
                        Title = p.Title,
                    });

                // Both sides are lowercased, which makes the match case-insensitive.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    query = query.Where(p => p.Title.ToLower().Contains(SearchText));
                }
               
                // Only "asc" in any casing sorts ascending by title. Null, empty or any other
                // value sorts descending.
                query = OrderDir?.ToLower() == "asc"
                    ? query.OrderBy(p => p.Title)
                    : query.OrderByDescending(p => p.Title);
                // This filter is added after ordering but still composes into the same query, so
                // the count and the page both include it.
                query = query
                 .Where(p =>( p.Title.ToLower().Contains("pricing report") || p.Title.ToLower().Contains("prices")));
                // Counting runs before Skip/Take, so totalCount is the number across all pages.
                var totalCount = await query.CountAsync();
                // The rows are loaded first and then reshaped in memory, where the
                // StringComparison overloads run. Page 2 with size 10 skips 10 rows.
                var mrrList = (await query
                    .Skip((PageNumber - 1) * PageSize)
                    .Take(PageSize)
                    .ToListAsync()).Select(p => 
                    new ModelLayer.WebsiteModel.PricingReportTilteModel
                    {
                        Id = p.ReportId,
                        Url = p.Url,
                        Title = p.Title.Contains("Pricing Report", StringComparison.OrdinalIgnoreCase) ? p.Title.Substring(0, p.Title.IndexOf("Pricing Report", StringComparison.OrdinalIgnoreCase)) :
                        p.Title.Contains("Prices", StringComparison.OrdinalIgnoreCase) ? p.Title.Substring(0, p.Title.IndexOf("Prices", StringComparison.OrdinalIgnoreCase)) : p.Title
                    })
                    .ToList();
                // The first item holds the trimmed title models as JSON, and the second is the
                // unpaged count.
                return new Tuple<string, int>(mrrList.SerializeObjectWithLoopHandling(), totalCount);
            }
            catch (Exception ex)
            {
                var message = ex.Message;
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }
    }
}
