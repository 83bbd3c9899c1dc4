using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using ModelLayer.RequestModels;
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
                if (await _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).AnyAsync(p => p.CategoryId == CategoryId))
                {
                    var data = await _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).Where(p => p.CategoryId == CategoryId && p.IsValid == true && p.Status == 1 && p.IsActive == true).OrderByDescending(p => p.PublishedDate).Take(14).Select(p => new MRRReportsListData()
                    {
                        ReportId = p.ReportId,
                        Url = p.Url,
                        Title = p.Title,
                        CategoryUrl = p.Category.Url,
                        PublishedDate = p.PublishedDate,
                        ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice)
                    }).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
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
                ReportDataModel reportData = new ReportDataModel();

                if (await _context.MRRReports.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.MRRReports.Include(p => p.MRRCluster).Include(p => p.Category).Include(p => p.MRRCluster.MRRClusterLicenseMapping).Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId);

                    reportData.TotalReportsCount = resultQuery.Count();
                    reportData.ReportData = await resultQuery.Skip((PageIndex - 1) * PageSize).Take(PageSize).OrderByDescending(p => p.PublishedDate).Select(p => new MRRReportsListData()
                    {
                        ReportId = p.ReportId,
                        Url = p.Url,
                        Title = p.Title,
                        CategoryUrl = p.Category.Url,
                        PublishedDate = p.PublishedDate,
                        ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice)
                    }).ToListAsync();
                }

                if (await _context.PressRelease.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.PressRelease.Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId);

                    reportData.TotalPressCount = resultQuery.Count();
                    reportData.PressReleaseData = await resultQuery.Skip((PageIndex - 1) * PageSize).Take(PageSize).OrderByDescending(p => p.PublishedDate).Select(p => new PressReleaseListData()
                    {
                        PressReleaseId = p.PressReleaseId,
                        Url = p.Url,
                        Title = p.Title,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                if (await _context.Blogs.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.Blogs.Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId);

                    reportData.TotalBlogsCount = resultQuery.Count();
                    reportData.BlogData = await resultQuery.Skip((PageIndex - 1) * PageSize).Take(PageSize).OrderByDescending(p => p.PublishedDate).Select(p => new BlogsListData()
                    {
                        BlogId = p.BlogId,
                        Url = p.Url,
                        Title = p.Title,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                if (await _context.Insight.AnyAsync(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId))
                {
                    var resultQuery = _context.Insight.Where(p => p.Title.ToLower().Contains(SearchText.ToLower()) && p.IsValid == true && p.Status == 1 && p.IsActive == true && p.LanguageId == languageId);

                    reportData.TotalInsightsCount = resultQuery.Count();
                    reportData.InsightData = await resultQuery.Skip((PageIndex - 1) * PageSize).Take(PageSize).OrderByDescending(p => p.PublishedDate).Select(p => new InsightsListData()
                    {
                        InsightId = p.InsightId,
                        Url = p.Url,
                        Title = p.Title,
                        PublishedDate = p.PublishedDate
                    }).ToListAsync();
                }

                ResponseMessage.IsSuccess = true;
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
