/*
 * Builds a JSON string of the valid, published reports in one category for a slider, newest first,
 * each carrying the lowest license price of its cluster. An existence check decides between the
 * list query and a not-found message. Either outcome is written into the shared ResponseMessage
 * object, which is then serialized whole as the return value.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// Gets all MRR Reports list by CategoryId for slider.
        /// </summary>
        /// <param name="CategoryId"></param>
        /// <returns></returns>
        public async Task<string> GetMRRReportsByCategoryIdForSlider(long CategoryId)
        {
            try
            {
                // A separate query with the same filter as the list below, so an empty category
                // yields an error response instead of an empty list.
                if (await _context.MRRReports.Include( p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).AnyAsync(p => p.CategoryId == CategoryId && p.IsValid == true && p.Status == (int)Status.Publish))
                {
                    var List = await _context.MRRReports.Include( p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).Where(p => p.CategoryId == CategoryId && p.IsValid == true && p.Status == (int)Status.Publish).OrderByDescending(p => p.PublishedDate)
                     .Select(p => new MRRReportsListData
                     {
                         ReportId = p.ReportId,
                         Url = p.Url,
                         Title = p.Title,
                         LanguageId = p.LanguageId,
                         PublishedDate = p.PublishedDate,
                         ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice)
                     }).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    // Data holds an already serialized string, so the returned JSON carries the
                    // list as an escaped string inside it.
                    ResponseMessage.Data = JsonConvert.SerializeObject(List, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Report Data");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace intact.
                throw;
            }
        }
    }
}
