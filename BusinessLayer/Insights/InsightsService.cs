/*
 * Manages insight entries for the CMS and the website. It covers add and update with checks
 * against duplicate titles and URLs among non-deleted rows, soft delete, lookups by id or URL,
 * paged lists, a short list of earlier insights, and the client list. Every method that returns a
 * string writes into the one ResponseMessage field and returns it serialized, while MapFileUrl
 * leaves its outcome only in that field. Found handles the shared null-or-data step for the
 * single-item lookups. The website lists and the URL lookup also require IsActive, but the CMS
 * list and the id lookups do not.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.Insights
{
    public class InsightsService : IInsights
    {
        #region Dependency Inejection
        private readonly DatabaseContext _context;
        /// <summary>
        /// This response object is shared by all calls on the instance and is never cleared, so
        /// members set by an earlier call remain unless overwritten.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();
        public InsightsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        #endregion

        public async Task<string> Add(ModelLayer.DatabaseModels.Insights Insight, long LoginUserId)
        {
            if (await _context.Insights.AnyAsync(p => p.InsightTitle == Insight.InsightTitle && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", Insight.InsightTitle);
            }
            else if (await _context.Insights.AnyAsync(p => p.InsightUrl == Insight.InsightUrl && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", Insight.InsightUrl);
            }
            else
            {
                // The creator and creation time are set on the server, replacing whatever the
                // incoming object carried.
                Insight.CreatedBy = LoginUserId;
                Insight.CreatedDate = DateTime.UtcNow;
                await _context.AddAsync(Insight);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(Insight);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Insight");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Insight");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// There is no IsValid filter here, so a soft-deleted insight is still returned, unlike in
        /// GetInsightsDataById.
        /// </summary>
        public async Task<string> GetDataById(long InsightId)
        {
            return Found(await _context.Insights.AsNoTracking().Where(p => p.InsightID == InsightId).FirstOrDefaultAsync());
        }

        /// <summary>
        /// Deletion is soft: IsValid becomes false, so List, both paged lists and the id and URL
        /// lookups that filter on IsValid stop returning the insight.
        /// </summary>
        public async Task<string> Delete(long InsightId, long LoginUserId)
        {
            var insight = await _context.Insights.FindAsync(InsightId);
            if (insight == null)
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Insight");
            }
            else
            {
                insight.IsValid = false;
                insight.ModifiedBy = LoginUserId;
                insight.ModifiedDate = DateTime.UtcNow;
                _context.Insights.Update(insight);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(insight);
                    ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Insight");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Insight");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> Update(ModelLayer.DatabaseModels.Insights Insights, long LoginUserId)
        {
            // Both duplicate checks leave out the insight's own id, so saving an insight with its
            // title or URL unchanged does not count as a clash with itself.
            if (await _context.Insights.AnyAsync(p => p.InsightTitle == Insights.InsightTitle && p.InsightID != Insights.InsightID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Insight InsightTitle");
            }
            else if (await _context.Insights.AnyAsync(p => p.InsightUrl == Insights.InsightUrl && p.InsightID != Insights.InsightID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Insight Url");
            }
            else
            {
                var obj = await _context.Insights.FindAsync(Insights.InsightID);
                if (obj == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Insight");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                // SetValues copies every matching property of the incoming object. Copying the
                // stored creator and creation time into it first keeps those two values from being
                // overwritten by whatever the caller sent.
                Insights.CreatedBy = obj.CreatedBy;
                Insights.CreatedDate = obj.CreatedDate;
                Insights.ModifiedBy = LoginUserId;
                Insights.ModifiedDate = DateTime.UtcNow;
                // SetValues on the tracked row marks only the properties whose values differ.
                // ModifiedDate always differs, so the save writes this row and reports success
                // whenever it goes through.
                _context.Entry(obj).CurrentValues.SetValues(Insights);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Insight");
                    // Data is the stored row after the new values were applied to it.
                    ResponseMessage.Data = JsonConvert.SerializeObject(obj);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Insight");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> List()
        {
            // Only insights that are both valid and active are listed, unpaged, and an empty
            // result is reported as a failure.
            var data = await _context.Insights.Where(p => p.IsValid == true && p.IsActive == true).ToListAsync();
            if (data.Count > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(data);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Insight");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        // The CMS's paged list: every insight not deleted, searched by title.
        public async Task<Tuple<string, int>> GetInsightsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            if (string.IsNullOrWhiteSpace(OrderBy))
            {
                // The CMS list defaults to ModifiedDate, so with the default "desc" the most
                // recently edited insights come first.
                OrderBy = "ModifiedDate";
            }
            // A blank search or the text "null" becomes an empty string, and Contains with an
            // empty string matches any title. Lower-casing both sides makes the search
            // case-insensitive.
            var search = !string.IsNullOrWhiteSpace(SearchText) && SearchText != "null" ? SearchText.ToLower() : string.Empty;
            var query = _context.Insights.Where(p => p.IsValid == true && p.InsightTitle.ToLower().Contains(search));
            // The count covers all matching insights and is taken before paging. Page 2 with
            // PageSize 12 skips 12 rows and returns rows 13 to 24.
            var TotalCount = await query.CountAsync();
            return new Tuple<string, int>((await query.OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
        }

        // The website's paged list: active insights of a category (all categories for 0), searched by title.
        public async Task<Tuple<string, int>> GetInsightsDataByCategoryId(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            if (string.IsNullOrWhiteSpace(OrderBy))
            {
                // The website list defaults to CreatedDate, so with the default "desc" the newest
                // insights come first.
                OrderBy = "CreatedDate";
            }
            var search = !string.IsNullOrWhiteSpace(SearchText) && SearchText != "null" ? SearchText.ToLower() : string.Empty;
            // CategoryId 0 makes the category condition true for every row. Any other value, such
            // as 5, keeps only insights with CategoryID 5.
            var query = _context.Insights.Where(p => p.IsValid == true && p.IsActive == true && (CategoryId == 0 || p.CategoryID == CategoryId)
                && p.InsightTitle.ToLower().Contains(search));
            var TotalCount = await query.CountAsync();
            return new Tuple<string, int>((await query.OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
        }

        public async Task<string> GetInsightsDataById(long InsightId)
        {
            // Unlike GetDataById, this lookup requires IsValid and also loads the insight's
            // Category.
            var data = await _context.Insights.AsNoTracking().Include(p => p.Category).Where(p => p.InsightID == InsightId && p.IsValid == true).FirstOrDefaultAsync();
            return Found(data);
        }

        public async Task<string> GetInsightDataByUrl(string Url)
        {
            // The URL lookup also requires IsActive, so an insight that is inactive but not
            // deleted is not served by URL.
            var data = await _context.Insights.AsNoTracking().Include(p => p.Category).Where(p => p.InsightUrl == Url && p.IsValid == true && p.IsActive == true).FirstOrDefaultAsync();
            return Found(data);
        }

        // The three latest active insights of the category published before the current one.
        public async Task<string> GetInsightPastList(long currentItemId, long CategoryId, DateTime currentItemCreatedDate)
        {
            // The id check and the strict "earlier than" date both keep the current insight out.
            // The results are ordered newest first before Take(3), so they are the three most
            // recent earlier insights. Only the card fields are read.
            var data = await _context.Insights.AsNoTracking()
                .Where(p => p.InsightID != currentItemId && p.CategoryID == CategoryId && p.IsActive && p.IsValid && p.CreatedDate < currentItemCreatedDate)
                .OrderByDescending(p => p.CreatedDate)
                .Select(p => new ModelLayer.DatabaseModels.Insights
                {
                    InsightID = p.InsightID,
                    InsightTitle = p.InsightTitle,
                    InsightUrl = p.InsightUrl,
                    CardImage = p.CardImage,
                    ShortDescription = p.ShortDescription,
                    CreatedDate = p.CreatedDate
                }).Take(3).ToListAsync();
            // This method always reports success: with no earlier insights, Data is an empty JSON
            // array.
            ResponseMessage.IsSuccess = true;
            ResponseMessage.Data = JsonConvert.SerializeObject(data);
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> GetOurClientList()
        {
            // Clients are listed most recently modified first. An empty result is a failure.
            var data = await _context.Clients.AsNoTracking().Where(p => p.IsValid == true).OrderByDescending(p => p.ModifiedDate).ToListAsync();
            if (data.Count > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(data);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Client");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// FileUrlData pairs a field name with a URL. "bannerimage", in any letter case, sets
        /// BannerImage, and any other name sets CardImage. Each URL is stored lower-cased, and a
        /// later pair for the same field overwrites an earlier one.
        /// </summary>
        public void MapFileUrl(long InsightId, List<Tuple<string, string>> FileUrlData)
        {
            var insight = _context.Insights.Find(InsightId);
            if (insight != null)
            {
                foreach (Tuple<string, string> item in FileUrlData)
                {
                    if (item.Item1.ToLower() == "bannerimage")
                    {
                        insight.BannerImage = item.Item2.ToLower();
                    }
                    else
                    {
                        insight.CardImage = item.Item2.ToLower();
                    }
                }
                // ModifiedDate is updated even when the list is empty, so the save still writes
                // the row. The method returns nothing, and its outcome is left only in
                // ResponseMessage.
                insight.ModifiedDate = DateTime.UtcNow;
                _context.Insights.Update(insight);
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Insight image");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Insight");
                }
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Insight");
            }
        }

        /// <summary>
        /// The message names "Insight" when the entity is missing. Otherwise Data holds the
        /// serialized insight.
        /// </summary>
        private string Found(ModelLayer.DatabaseModels.Insights data)
        {
            if (data != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(data);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Insight");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
