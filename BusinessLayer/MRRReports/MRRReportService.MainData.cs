/*
 * Builds JSON search and listing responses from the database for the English language row.
 * MRRReportMainData runs one title search over reports, press releases, blogs and insights and
 * keeps up to 25 rows of each. GetMRRReports counts and then pages the matching reports, sorting
 * by a string that BuildReportOrdering builds and checks. Both methods write into the shared
 * ResponseMessage member and return it serialized, with the result set nested inside as a JSON
 * string in Data.
 */
using DataLayer;
using System;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using ModelLayer.DatabaseModels;
using System.Threading.Tasks;
using System.Linq;
using System.Reflection;
using System.Linq.Dynamic.Core;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// When SearchText is null or empty, txtSearch stays null, string.Format turns the pattern
        /// into "%%", and each Like matches every non-null title. So the four lists then hold the
        /// first 25 eligible rows of each source.
        /// </summary>
        public async Task<string> MRRReportMainData(string SearchText)
        {
            ///get language id (English)

            var languageId = _context.Languages
                .Where(p => p.LanguageCode == "en")
                .Select(p => p.LanguageID)
                .FirstOrDefault();

            ///Seach stringtolower()

            var txtSearch = !string.IsNullOrEmpty(SearchText) ? SearchText.ToLower() : null;


            // Only the reports query projects to a few columns. The other three lists carry whole
            // entities into the serialized output.
            var ReportData = new ReportDataModel();

            ReportData.Reports = await _context.MRRReports
                .Where(p => EF.Functions.Like(p.Title.ToLower(), string.Format("%{0}%", txtSearch))
                && p.IsValid == true
                && p.IsActive == true
                && p.Status == (int)Status.Publish
                && p.LanguageId == languageId)
                .Select(r => new ModelLayer.DatabaseModels.MRRReports {ReportId=r.ReportId,Title=r.Title,Url=r.Url })
                .Take(25)
                .ToListAsync();

            // Press releases and blogs filter on a raw status of 2. Insights have no status filter
            // at all.
            ReportData.PressReleases = await _context.PressReleases
             .Where(p => EF.Functions.Like(p.Title.ToLower(), string.Format("%{0}%", txtSearch))
             && p.IsValid == true
                && p.IsActive == true
                && p.status == 2)

              .Take(25)
              .ToListAsync();

            ReportData.Blog = await _context.Blogs
           .Where(p => EF.Functions.Like(p.BlogTitle.ToLower(), string.Format("%{0}%", txtSearch))
           && p.IsValid == true
                && p.IsActive == true
                && p.BlogStatus == 2)

            .Take(25)
            .ToListAsync();

            ReportData.Insights = await _context.Insights
              .Where(p => EF.Functions.Like(p.InsightTitle.ToLower(), string.Format("%{0}%", txtSearch))
              && p.IsValid == true
                && p.IsActive == true)

            .Take(25)
            .ToListAsync();



            // Data holds ReportData already serialized, so callers see JSON text inside JSON and
            // must parse twice.
            ResponseMessage.IsSuccess = true;
            ResponseMessage.Data = JsonConvert.SerializeObject(ReportData);
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        /// <summary>
        /// The tuple returns the serialized response together with the unfiltered-by-page total,
        /// which is also stored in RecordsTotal and RecordsFiltered.
        /// </summary>
        public async Task<Tuple<string, int>> GetMRRReports(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            int totalCount;

            long languageId = _context.Languages
            .Where(p => p.LanguageCode == "en")
            .Select(p => p.LanguageID)
            .FirstOrDefault();

            // This flag lets the query skip the Contains tests when there is no search text, so a
            // null SearchText is never lowercased.
            bool hasSearchText = !string.IsNullOrEmpty(SearchText);


            // CategoryId 0 means any category and a positive value restricts to that category. A
            // negative value fails both branches and matches nothing. The count repeats the list
            // query's filter so the total agrees with the pages.
            totalCount = await _context.MRRReports
                .Where(p => p.LanguageId == languageId
                          //  category id =0
                          && ((CategoryId == 0
                              && (!hasSearchText
                                  || (p.Title.ToLower().Contains(SearchText.ToLower()) || p.Description.ToLower().Contains(SearchText.ToLower()))))
                          ///category id !0
                          || ((CategoryId > 0 && p.CategoryId == CategoryId)
                              && (!hasSearchText
                                  || (p.Title.ToLower().Contains(SearchText.ToLower()) || p.Description.ToLower().Contains(SearchText.ToLower())))))
                          && p.IsActive == true
                          && p.IsValid == true
                          && p.Status == (byte)ModelLayer.Model.MReport.Status.Approved
                     )
                .CountAsync();


            // Sorting comes after the projection, so only MRRReportsListData property names can be
            // used. Paging is 1-based: PageNumber 3 with PageSize 10 skips 20 rows and takes 10.
            var MRRReportsList = await _context.MRRReports
                                .Where(p => p.LanguageId == languageId
                                          
                                           
                                           && ((CategoryId == 0
                                              && (!hasSearchText
                                                  || (p.Title.ToLower().Contains(SearchText.ToLower()) || p.Description.ToLower().Contains(SearchText.ToLower()))))
                                             
                                              || ((CategoryId > 0 && p.CategoryId == CategoryId)
                                              && (!hasSearchText
                                                  || (p.Title.ToLower().Contains(SearchText.ToLower()) || p.Description.ToLower().Contains(SearchText.ToLower())))))
                                              
                                          && p.IsActive == true
                                          && p.IsValid == true
                                          && p.Status == (byte)ModelLayer.Model.MReport.Status.Approved
                                    )
                                .Select(r => new MRRReportsListData
                                {
                                    ReportId = r.ReportId,
                                    Title = r.Title,
                                    Publisher = null,
                                    Url = r.Url
                                })
                                    .OrderBy(BuildReportOrdering(OrderBy, OrderDir))
                                    .Skip((PageNumber - 1) * PageSize)
                                    .Take(PageSize)
                                    .ToListAsync();


            // The anonymous wrapper gives the serialized data a "Reports" key.
            var ReportData = new { Reports = MRRReportsList };

            ResponseMessage.Data = JsonConvert.SerializeObject(ReportData);
            ResponseMessage.RecordsTotal = totalCount;
            ResponseMessage.RecordsFiltered = totalCount;
            ResponseMessage.IsSuccess = true;
            return new Tuple<string, int>(JsonConvert.SerializeObject(ResponseMessage), totalCount);

        }

        /// <summary>
        /// Returns a System.Linq.Dynamic.Core ordering string. The column must name a public
        /// property of MRRReportsListData, and the result uses that property's own casing. For
        /// example, " title " with "DESC" yields "Title DESC".
        /// </summary>
        private static string BuildReportOrdering(string orderBy, string orderDir)
        {
            var property = string.IsNullOrWhiteSpace(orderBy)
                ? null
                : typeof(MRRReportsListData).GetProperty(orderBy.Trim(), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            // A null, blank or unmatched column name throws instead of reaching the dynamic query.
            if (property == null)
                throw new ArgumentException("Unknown sort column.", nameof(orderBy));

            var direction = (orderDir ?? string.Empty).Trim();
            // An empty or null direction passes through and leaves a trailing space, so the
            // default ascending order applies. Any word outside the four allowed ones throws.
            if (direction.Length != 0
                && !new[] { "asc", "desc", "ascending", "descending" }.Contains(direction, StringComparer.OrdinalIgnoreCase))
                throw new ArgumentException("Unknown sort direction.", nameof(orderDir));

            return property.Name + " " + direction;
        }

    }

}
