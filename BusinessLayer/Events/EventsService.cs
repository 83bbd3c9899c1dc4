/*
 * Stores, soft-deletes, pages and fetches event records through an Entity Framework context. Add,
 * Delete, GetDataById, List and Update fill the one response object held by the instance and
 * return it serialized as a JSON string. GetEventsData returns a JSON page together with a count,
 * and MapFileUrl only writes into the response object. Deletes keep the row and clear IsValid. The
 * duplicate-title checks, paging and listing then consider only rows whose IsValid is true.
 * Exceptions are caught and thrown again, not turned into error responses.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;
using UtilityLayer.Extensions;

namespace BusinessLayer.Events
{
    public class EventsService : IEvents
    {
        /// <summary>
        /// Supplied by the constructor; every query and save in this class goes through this one
        /// context.
        /// </summary>
        private readonly DatabaseContext _context;
        /// <summary>
        /// Created once per service instance. Each method assigns only the fields it needs and then
        /// serializes the object.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();
        public EventsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        public async Task<string> Add(ModelLayer.DatabaseModels.Events events, long LoginUserId)
        {
            try
            {
                // Exact title match against live rows only, so an event can reuse the title of a
                // soft-deleted one.
                if (await _context.Events.AnyAsync(p => p.Title == events.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", events.Title);
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                // The creator and the UTC creation time are set here, replacing whatever the
                // caller sent in those fields.
                events.CreatedBy = LoginUserId;
                events.CreatedDate = DateTime.UtcNow;
                await _context.AddAsync(events);
                // SaveChangesAsync returns the number of rows written; Convert.ToBoolean turns 0
                // into false and any other count into true.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // The entity is serialized here and the whole response is serialized again on
                    // return, so Data reaches the caller as a JSON string nested inside the outer
                    // JSON.
                    ResponseMessage.Data = JsonConvert.SerializeObject(events);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Event");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Event");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<string> Delete(long EventId, long LoginUserId)
        {
            try
            {
                // This existence check does not filter on IsValid, so an event that was already
                // soft-deleted passes it and gets deleted again.
                if (!await _context.Events.AnyAsync(p => p.EventsId == EventId))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                // FindAsync returns a tracked entity, so the flag and audit changes below are
                // saved by SaveChangesAsync. The null check covers a row that is gone between the
                // two queries.
                ModelLayer.DatabaseModels.Events events = await _context.Events.FindAsync(EventId);
                if (events != null)
                {
                    // Soft delete: the row stays but IsValid false hides it from the Add duplicate
                    // check, GetEventsData and List. GetDataById does not filter on IsValid and
                    // still returns it.
                    events.IsValid = false;
                    events.ModifiedBy = LoginUserId;
                    events.ModifiedDate = DateTime.UtcNow;
                    _context.Update(events);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(events);
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Events");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Events");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Events");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Returns one page of live events as JSON plus the total number of matching events, from
        /// which a caller can work out the page count.
        /// </summary>
        public async Task<Tuple<string, int>> GetEventsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            bool hasSearchText;
            try
            {
                // With no sort column given, the query sorts on ModifiedDate.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                {
                    // With SearchText "Conf" this is true and titles are matched on "conf". With
                    // the literal text "null" it is false, so each title is compared with itself
                    // and every live event matches.
                    hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                    // Same filter as the page query but without Skip and Take, so the count covers
                    // every page.
                    TotalCount = await _context.Events.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true).CountAsync();
                    // PageNumber is 1-based: with PageNumber 3 and PageSize 10 the query skips 20
                    // rows and takes 10, giving rows 21 to 30 in the chosen order.
                    return new Tuple<string, int>((await _context.Events.Where(p => p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<string> GetDataById(long EventsId)
        {
            try
            {
                // Read-only fetch with no tracking and no IsValid filter, so soft-deleted events
                // are found as well.
                ModelLayer.DatabaseModels.Events events = await _context.Events.AsNoTracking().Where(p => p.EventsId == EventsId).FirstOrDefaultAsync();
                if (events != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(events);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Event");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<string> List()
        {
            try
            {
                // The count and the list use the same IsValid and IsActive filter. When nothing
                // matches, the response reports an error instead of an empty list.
                if (await _context.Events.CountAsync(p => p.IsValid == true && p.IsActive == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Events.Where(p => p.IsValid == true && p.IsActive == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Event");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Stores the banner address of one event in lower case using the synchronous Find and
        /// SaveChanges. The outcome is only written into the response object because the method
        /// returns nothing.
        /// </summary>
        public void MapFileUrl(long EventsId, string FileUrl)
        {
            try
            {
                ModelLayer.DatabaseModels.Events Events = _context.Events.Find(EventsId);

                if (Events != null)
                {
                    // Lower-casing calls a method on FileUrl, so a null FileUrl throws
                    // NullReferenceException before anything is saved.
                    Events.BannerImage = FileUrl.ToLower();
                    _context.Update(Events);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Events");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Events");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Events");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public async Task<string> Update(ModelLayer.DatabaseModels.Events events, long LoginUserId)
        {
            // Change detection is switched on so that the values copied onto the tracked entity
            // below are seen when changes are saved.
            _context.ChangeTracker.AutoDetectChangesEnabled = true;
            // Title must be unique among live rows other than this event. Renaming event 5 to the
            // title of live event 8 is rejected, while event 5 keeping its own title is allowed.
            if (await _context.Events.AnyAsync(p => p.Title == events.Title && p.EventsId != events.EventsId && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Event Title");
            }
            else if (_context.Events.Any(p => p.EventsUrl == events.EventsUrl && p.EventsId != events.EventsId && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Events Url");
            }
            else
            {
                try
                {
                    // Loads the stored row as a tracked entity; the incoming object itself is
                    // never attached.
                    ModelLayer.DatabaseModels.Events result = await _context.Events.FindAsync(events.EventsId);
                    if (result == null)
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Events");
                        return JsonConvert.SerializeObject(ResponseMessage);
                    }
                    events.ModifiedBy = LoginUserId;
                    events.ModifiedDate = DateTime.UtcNow;
                    // Copies the incoming object's scalar property values, including the audit
                    // fields just set, onto the tracked row. Properties the caller left unset are
                    // copied as their default values.
                    _context.Entry(result).CurrentValues.SetValues(events);
                    _context.Update(result);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Events");
                        // Data holds the incoming object, not the row as re-read from the
                        // database.
                        ResponseMessage.Data = JsonConvert.SerializeObject(events);
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Events");
                    }

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // The title and URL conflict branches skip the save and reach here with IsSuccess
            // false and their error message.
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
