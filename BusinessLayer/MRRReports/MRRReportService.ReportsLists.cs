/*
 * Lists published, valid MRR reports, filtered either by language or by category, newest first.
 * Each report becomes a list item priced at the lowest license price of its cluster. Both methods
 * set fields on the class's shared ResponseMessage and return it as JSON.
 */
#region NameSpaceReferences

using DataLayer;
using UtilityLayer.StaticMessages;
using ModelLayer.DatabaseModels;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using HtmlAgilityPack;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Microsoft.EntityFrameworkCore;
using System.Linq;
using System.Threading.Tasks;
#endregion
namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// Get the data to show in MRR Report Listing page.
        /// </summary>
        /// <param name="LanguageId"></param>
        /// <returns></returns>
        public async Task<string> GetMRRReportsList(long LanguageId)
        {
            try
            {
                // A separate existence query runs first with the same filter, so an empty result
                // is reported as not found rather than returned as an empty list.
                if (await _context.MRRReports.Include(p=>p.MRRCluster).ThenInclude(p=>p.MRRClusterLicenseMapping).AnyAsync(p=>p.LanguageId==LanguageId && p.IsValid == true && p.Status == (int)Status.Publish))
                {
                    // The query only runs at ToListAsync. ClusterPrice is the minimum over the
                    // cluster's license mappings: mappings priced 100 and 250 give 100.
                    var Result = _context.MRRReports.Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).Where(p => p.LanguageId == LanguageId && p.IsValid == true && p.Status == (int)Status.Publish).OrderByDescending(p=>p.PublishedDate).Select(p => new MRRReportsListData { ReportId = p.ReportId, Url = p.Url, Title = p.Title, LanguageId = p.LanguageId, PublishedDate = p.PublishedDate, ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice) });


                    var List = await Result.ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    // Data holds the list as a JSON string, so the final serialization nests it as
                    // an escaped string inside the response. Reference loops are skipped, not
                    // thrown.
                    ResponseMessage.Data = JsonConvert.SerializeObject(List, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    // The "@Type" placeholder in the shared not-found message is replaced with
                    // "Report Data".
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Data");
                }
                // The whole ResponseMessage is serialized, whichever branch ran.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // Rethrows with the original stack, so database errors reach the caller unchanged.
                throw;
            }
        }
        /// <summary>
        /// Gets MRR Report list based on the category id
        /// </summary>
        /// <param name="CategoryId"></param>
        /// <returns></returns>
        public async Task<string> GetMRRReportsListBasedOnCategoryId(long CategoryId)
        {
            try
            {
                // This method filters on category alone, with no language condition, so reports in
                // several languages can be returned together.
                if (await _context.MRRReports.Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).AnyAsync(p => p.CategoryId == CategoryId  &&  p.IsValid == true && p.Status == (int)Status.Publish))
                {
                    var Result = _context.MRRReports.Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).Where(p => p.CategoryId == CategoryId  && p.IsValid == true && p.Status == (int)Status.Publish).OrderByDescending(p=>p.PublishedDate).Select(p => new MRRReportsListData { ReportId = p.ReportId, Url = p.Url, Title = p.Title, LanguageId = p.LanguageId, PublishedDate = p.PublishedDate, ClusterPrice = p.MRRCluster.MRRClusterLicenseMapping.Min(p => p.ClusterPrice) });


                    var List = await Result.ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(List, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    // This builds the same not-found message as the language-based listing.
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Data");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // Exceptions are rethrown to the caller, as in the language-based listing.
                throw;
            }
        }
    }
}
