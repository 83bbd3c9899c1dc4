/*
 * Handles create, read, update, soft delete and paged listing for rows of the Services table.
 * "Deleted" rows stay in the table with IsValid set to false, and most reads filter on IsValid.
 * Add and update reject a Title already held by another valid row. Most methods return a
 * JSON-serialized ResponseModel held in one instance field shared across calls. MapFileUrl returns
 * nothing and leaves its outcome only in that field, while GetServicesData returns the page JSON
 * together with the total match count.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.Services
{
    using Services = ModelLayer.DatabaseModels.Services;

    public class ServicesService : IServices
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Reused across calls on this instance; each method sets IsSuccess and one message, and
        /// fields it does not touch keep earlier values.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        public ServicesService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        #region Add
        public async Task<string> AddService(Services Services, long LoginUserID)
        {
            try
            {
                // Only valid rows count as duplicates, so a title belonging to a soft-deleted
                // service can be added again.
                if (await _context.Services.AnyAsync(p => p.Title == Services.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists
                        .Replace("@Type", "Service Name");
                }
                else
                {
                    await _context.AddAsync(Services);
                    // Any nonzero count of written rows is treated as success.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = Newtonsoft.Json.JsonConvert.SerializeObject(Services);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Service");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Service");
                    }
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }

        }
        #endregion Add

        #region Delete
        /// <summary>
        /// Soft delete: the row is kept and flagged invalid, with the modifier and UTC time
        /// recorded.
        /// </summary>
        public string DeleteService(long LoginUserID, long ServiceId)
        {
            // This existence check ignores IsValid, so an already deleted service passes it, is
            // flagged again and reports success.
            if (!_context.Services.Any(p => p.ServiceId == ServiceId))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound
                    .Replace("@Type", "Service");
            }
            else
            {
                var Services = _context.Services.Find(ServiceId);
                if (Services != null)
                {
                    Services.IsValid = false;
                    Services.ModifiedBy = LoginUserID;
                    Services.ModifiedDate = DateTime.UtcNow;
                    // Update marks every property modified, so the save writes the whole row, not
                    // only the three fields set above.
                    _context.Update(Services);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted
                            .Replace("@Type", "Services");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted
                            .Replace("@Type", "Services");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound
                        .Replace("@Type", "Services");
                }
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion Delete

        #region GetServcieById
        /// <summary>
        /// No IsValid filter here, so a soft-deleted service is still returned; AsNoTracking leaves
        /// the result untracked by the context.
        /// </summary>
        public async Task<string> GetServiceById(long ServiceId)
        {
            var Services = await _context.Services.AsNoTracking()
                .Where(p => p.ServiceId == ServiceId).FirstOrDefaultAsync();
            if (Services != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = Newtonsoft.Json.JsonConvert.SerializeObject(Services);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound
                    .Replace("@Type", "Service");
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion GetServcieById

        #region GetServceByParentId
        public string GetServiceByParentId(long ParentId)
        {
            var Services = _context.Services.Where(p => p.IsValid == true && p.ParentService == ParentId).ToList();
            // An empty list is reported as DataNotFound rather than as success with an empty
            // array.
            if (Services.Count() > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = Newtonsoft.Json.JsonConvert.SerializeObject(Services);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound
                    .Replace("@Type", "Service");
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion GetServcieByParentId

        #region FileUpload
        /// <summary>
        /// Saves a banner image path on a service. The caller must read ResponseMessage to learn
        /// the outcome, because nothing is returned.
        /// </summary>
        public void MapFileUrl(long ServiceId, string FileUrl)
        {
            try
            {
                Services Services = _context.Services.Find(ServiceId);
                if (Services != null)
                {
                    // The path is stored lower-cased, so "/Images/Banner.PNG" becomes
                    // "/images/banner.png"; a null FileUrl throws here before any change is saved.
                    Services.BannerImage = FileUrl.ToLower();
                    Services.ModifiedDate = DateTime.UtcNow;
                    _context.Update(Services);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated
                            .Replace("@Type", "Services");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated
                            .Replace("@Type", "Services");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound
                        .Replace("@Type", "Services");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion FileUpload

        #region List
        public string ListOfService()
        {
            // Runs a separate existence query first, so an empty valid set yields NoDataFound
            // instead of an empty list.
            if (_context.Services.Any(p => p.IsValid == true))
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = Newtonsoft.Json.JsonConvert.SerializeObject(_context.Services
                    .Where(p => p.IsValid == true && p.IsValid == true)
                    .ToList());
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Services");
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion List

        #region Datatable
        /// <summary>
        /// Returns one page of valid services whose title matches the search, plus the count of all
        /// matches before paging, for a table display.
        /// </summary>
        public async Task<Tuple<string, int>> GetServicesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // A blank sort column falls back to ModifiedDate, and the direction defaults
                    // to "desc".
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                List<Services> Services = new List<Services>();
                // SearchText is never null past this point, so this is true for any value except
                // the literal text "null". In that case the filter tests each title against
                // itself, which matches every row. An empty search also matches every row, since
                // every string contains "".
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // Counted with the same filters as the page query but without Skip and Take, so it
                // gives the full match total.
                TotalCount = await _context.Services
                    .Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())
                    && p.IsValid == true).CountAsync();
                Services = await _context.Services
                    .Where(p => p.IsValid == true &&
                    p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                    .AsQueryable().OrderBy(OrderBy, OrderDir)
                    .Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
                return new Tuple<string, int>(Services.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion Datatable

        #region Update
        public async Task<string> UpdateService(Services Services, long LoginUserID)
        {
            // The duplicate test excludes the row being updated, so saving a service under its own
            // unchanged title is allowed.
            if (_context.Services.Any(p => p.Title == Services.Title && p.ServiceId != Services.ServiceId
            && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists
                    .Replace("@Type", "Service Name");
            }
            else
            {
                if (await _context.Services.AnyAsync(p => p.ServiceId == Services.ServiceId))
                {
                    // Detaching the incoming object keeps it from being tracked alongside the row
                    // FindAsync loads for the same key, so the context holds one instance of that
                    // key.
                    _context.Entry(Services).State = EntityState.Detached;
                    Services s = await _context.Services.FindAsync(Services.ServiceId);
                    s.ModifiedBy = LoginUserID;
                    s.ModifiedDate = DateTime.UtcNow;
                    // SetValues copies the incoming object's scalar property values onto the
                    // tracked row by property name.
                    _context.Entry(s).CurrentValues.SetValues(Services);
                    _context.Update(s);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated
                            .Replace("@Type", "Service");
                        // Data is read back from the context after the save, so it reflects the
                        // row as now stored.
                        ResponseMessage.Data = Newtonsoft.Json.JsonConvert
                            .SerializeObject(_context.Services.Where(p => p.ServiceId == Services.ServiceId).FirstOrDefault());
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated
                            .Replace("@Type", "Service");
                    }
                }
                else
                {
                    // Reached when the duplicate test passed but no row has this ServiceId.
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound
                        .Replace("@Type", "Service");
                }
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion Update
    }
}
