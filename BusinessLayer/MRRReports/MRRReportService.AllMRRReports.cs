/*
 * Builds one page of MRR report list rows from a search request. It fills in default search
 * values, then narrows the report query by status, validity, language, search text, category,
 * cluster and research data types. It counts the matches, then sorts and pages the query. The
 * page's reports are then enriched through EnrichMRRReport with their valid research data type
 * mappings. The result is a serialized list paired with the unpaged total.
 */
using Microsoft.EntityFrameworkCore;
using ModelLayer;
using ModelLayer.DatabaseModels;
using ModelLayer.RequestAndResponseModels.Request.ModelSearch;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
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
        /// Returns the serialized page together with the number of all matching reports before
        /// paging.
        /// </summary>
        public async Task<Tuple<string, int>> GetAllMRRReports(ModelSearch search)
        {
            try
            {
                List<int> clusterList = new();
                List<long> dataAvailabilitySelectionFieldsList = new();
                // Only the sort column gets a default; the direction is taken from OrderDir as
                // given.
                if (string.IsNullOrWhiteSpace(search.OrderBy)) { search.OrderBy = "ModifiedDate"; }
                // A literal "null" text is treated like no text, so it is never searched for.
                if (string.IsNullOrWhiteSpace(search.SearchText) || search.SearchText == "null")
                {
                    search.SearchText = string.Empty;
                }

                bool includesClusterFilter = false;

                // "0" or an empty value means no cluster filter; otherwise the value must be a
                // JSON integer array such as "[3,7]", or DeserializeObject throws.
                if (search.SelectedClusters != "0" && !string.IsNullOrEmpty(search.SelectedClusters))
                {
                    clusterList = JsonConvert.DeserializeObject<List<int>>(search.SelectedClusters);
                    includesClusterFilter = true;
                }

                // A comma-separated value such as "4,,9" yields [4, 9] because blank entries are
                // skipped; a non-numeric entry makes long.Parse throw.
                if (!string.IsNullOrEmpty(search.DataAvailabilitySelectionFields) && search.DataAvailabilitySelectionFields != "0")
                {
                    dataAvailabilitySelectionFieldsList = search.DataAvailabilitySelectionFields.Split(',')
                                                        .Where(x => !string.IsNullOrWhiteSpace(x))
                                                        .Select(long.Parse).ToList();
                }

                var reportsQuery = _context.MRRReports.Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                    .Where(p => p.Status == search.Status && p.IsValid == true && p.LanguageId == search.LanguageId);

                if (!string.IsNullOrEmpty(search.SearchText))
                {
                    // Matches case-insensitively against either the title or the category name.
                    reportsQuery = reportsQuery.Where(p => p.Title.ToLower().Contains(search.SearchText.ToLower()) || (p.Category.CategoryName.ToLower().Contains(search.SearchText.ToLower())));
                }

                if (search.CategoryId != 0)
                {
                    reportsQuery = reportsQuery.Where(p => p.CategoryId == search.CategoryId);
                }

                if (includesClusterFilter)
                {
                    reportsQuery = reportsQuery.Where(p => clusterList.Contains((int)p.ClusterId));
                }

                // A report passes if it has at least one valid mapping to any selected type, so
                // several selected types widen the match rather than all being required.
                if (dataAvailabilitySelectionFieldsList.Any())
                {
                    //Get All records: Contains the ResearchDataTypes
                    List<long> availabilityReportIds = await _context.ReportResearchDataTypeMapping
                    .Where(m => dataAvailabilitySelectionFieldsList.Contains(m.ResearchDataTypeId) && m.IsValid == true)
                    .Select(m => m.ReportId).Distinct().ToListAsync();

                    reportsQuery = reportsQuery.Where(p => availabilityReportIds.Contains(p.ReportId));
                }

                // Counted after every filter but before Skip and Take, so the total covers all
                // pages.
                int totalRecords = await reportsQuery.CountAsync();

                // PageNumber is 1-based: page 3 with PageSize 20 skips 40 rows and takes 20.
                // Ordering has to come before paging so that each page is cut from the sorted
                // rows.
                reportsQuery = reportsQuery.OrderBy(search.OrderBy, search.OrderDir)
                    .Skip((search.PageNumber - 1) * search.PageSize).Take(search.PageSize);

                var reports = await reportsQuery.Select(p =>
                        new
                        {
                            Report = new MRRReportsListData()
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
                            }
                        }).ToListAsync();

                List<long> reportIds = reports.Select(r => r.Report.ReportId).ToList();

                // Only mappings for this page's reports are loaded; on an empty page both lookups
                // return empty lists.
                List<ReportResearchDataTypeMapping> reportResearchDataMappingList = await _context.ReportResearchDataTypeMapping
                     .Where(m => reportIds.Contains(m.ReportId) && m.IsValid == true).ToListAsync();

                var researchDataTypeIds = reportResearchDataMappingList.Select(m => m.ResearchDataTypeId).Distinct().ToList();

                // Loads the type rows once for the whole page rather than once per report.
                List<ResearchDataType> researchDataTypes = await _context.ResearchDataTypes
                     .Where(r => researchDataTypeIds.Contains(r.ResearchDataTypeId)).ToListAsync();

                var modifiedReports = reports.Select(item =>
                {
                    // Picks this report's mappings in memory; a report without mappings passes an
                    // empty list to EnrichMRRReport.
                    List<ReportResearchDataTypeMapping> researchMappingForReport = reportResearchDataMappingList.Where(m => m.ReportId == item.Report.ReportId).ToList();

                    MRRReportsListData reportListData = EnrichMRRReport(item.Report, researchMappingForReport, researchDataTypes);

                    return reportListData;

                }).ToList();
                return new(modifiedReports.SerializeObjectWithLoopHandling(), totalRecords);
            }
            catch (Exception)
            {
                // The bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }
    }
}
