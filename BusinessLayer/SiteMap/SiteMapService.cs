/*
 * Stores, edits, soft-deletes and lists sitemap URL records through the injected Entity Framework
 * context, answering each call with a JSON string. AddSiteMap, Update, GetDataById, List and
 * Delete set a success flag, a message template with its @Type placeholder replaced, and
 * serialized data on one shared response object, then serialize it. Delete only clears IsValid, so
 * List and GetSiteMapData, which filter on IsValid, hide deleted rows, while GetDataById still
 * returns them. GetSiteMapData returns the raw page and a total count instead.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;
using UtilityLayer.Extensions;
using System.Collections.Generic;

namespace BusinessLayer.SiteMap
{
    public class SiteMapService : ISiteMap
    {

        private readonly DatabaseContext _context;
        /// <summary>
        /// One response object is reused by every method for the life of the service instance; a
        /// call overwrites only the fields it sets, so a message or Data left by an earlier call on
        /// the same instance stays in later output.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public SiteMapService(DatabaseContext DatabaseContext)
        {
            this._context = DatabaseContext;
        }
        public async Task<string> AddSiteMap(ModelLayer.DatabaseModels.SiteMap siteMap)
        {
            try
            {
                await _context.AddAsync(siteMap);
                // SaveChangesAsync returns the number of rows written; Convert.ToBoolean turns 0
                // into false and any positive count into true, so one inserted row counts as
                // success.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(siteMap);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "SiteMap");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "SiteMap");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace, so database and serialization
                // errors reach the caller unchanged; the other methods do the same.
                throw;
            }
        }

        public async Task<string> Update(ModelLayer.DatabaseModels.SiteMap siteMap)
        {
            try
            {
                // Only a row whose SiteMapId already exists is updated; an unknown id gets the
                // same not-added message as a failed save.
                if (await _context.SiteMap.AnyAsync(p => p.SiteMapId == siteMap.SiteMapId))
                {
                    // Detaching and then calling Update attaches the object as Modified, so every
                    // column is written from the supplied values, including ones the caller left
                    // at defaults.
                    _context.Entry(siteMap).State = EntityState.Detached;
                    _context.Update(siteMap);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(_context.SiteMap.Where(p => p.SiteMapId == siteMap.SiteMapId).FirstOrDefault());
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "SiteMap");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "SiteMap");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "SiteMap");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> List()
        {
            try
            {
                // The AnyAsync check makes an empty result report failure with a not-found message
                // rather than success with an empty list.
                if (await _context.SiteMap.AnyAsync(p => p.IsValid == true))
                {
                    var url = await _context.SiteMap.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(url);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "SiteMap");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> GetDataById(long Id)
        {
            try
            {
                ModelLayer.DatabaseModels.SiteMap siteMap = await _context.SiteMap.AsNoTracking().Where(p => p.SiteMapId == Id).FirstOrDefaultAsync();
                if (siteMap != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(siteMap);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "SiteMap");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Delete(long Id)
        {
            try
            {
                // An id with no row yields not-found; a row already flagged invalid still exists,
                // so it is found and flagged again.
                if (!await _context.SiteMap.AnyAsync(p => p.SiteMapId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Url");
                }
                else
                {
                    ModelLayer.DatabaseModels.SiteMap siteMap = await _context.SiteMap.FindAsync(Id);
                    if (siteMap != null)
                    {

                        // Deletion is soft: the row stays and is only marked invalid with a fresh
                        // UTC ModifiedDate, and this save runs synchronously.
                        siteMap.IsValid = false;
                        siteMap.ModifiedDate = DateTime.UtcNow;
                        _context.Update(siteMap);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Url");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Url");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Url");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one page of valid rows whose Url contains the search text, ignoring case, plus
        /// the count of all matches; PageNumber is 1-based, so PageNumber 3 with PageSize 10 skips
        /// 20 rows and takes 10.
        /// </summary>
        public async Task<Tuple<string, int>> GetSiteMapData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if(string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;                
                // hasSearchText is false only for the literal text "null", and then each Url is
                // compared with itself, so every valid row matches; a blank search became an empty
                // string, which every Url contains, so it also matches all.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // The count uses the same filter without paging, giving the total across all
                // pages.
                TotalCount = await _context.SiteMap.Where(p => p.Url.ToLower().Contains(hasSearchText  ? SearchText.ToLower() :p.Url.ToLower()) && p.IsValid == true).CountAsync();
                // Sorting goes through the string-based OrderBy extension with a column name and
                // direction; a blank OrderBy fell back to ModifiedDate and OrderDir defaults to
                // desc.
                var AllData = await _context.SiteMap.Where(p => p.IsValid == true && p.Url.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Url.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();

                return new Tuple<string, int>(AllData.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
