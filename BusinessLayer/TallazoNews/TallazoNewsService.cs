/*
 * Handles the storage side of news records through an Entity Framework DatabaseContext: adding,
 * reading by id, soft-deleting, updating, listing, paging with a title search, and setting an
 * image path. Each method except the paging ones fills one shared ResponseModel held on the
 * instance and returns it serialized to JSON, with the record or list serialized again into its
 * Data string. The two paging methods instead return the serialized page together with a total
 * count. Nothing in the class removes rows: deletion clears IsValid, and most reads and duplicate
 * checks look only at rows whose IsValid is true.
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
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.TallazoNews
{
    public class TallazoNewsService: ITallazoNews
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Created once per service instance and shared by every method. Each call sets only some
        /// of its fields, so a field such as ErrorMessage or Data set by an earlier call on the
        /// same instance keeps its value in later responses.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();
        public TallazoNewsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        /// <summary>
        /// Rejects the item when a valid row already has the same Title. Otherwise it stamps the
        /// creator and the UTC creation time and inserts the item. Only Title is compared here,
        /// while Update compares both Title and Url.
        /// </summary>
        public async Task<string> Add(ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId)
        {
            try
            {
                if (await _context.TallazoNews.AnyAsync(p => (p.Title == tallazoNews.Title) && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", tallazoNews.Title);
                }
                else
                {                    
                    tallazoNews.CreatedBy = LoginUserId;
                    tallazoNews.CreatedDate = DateTime.UtcNow;
                    await _context.AddAsync(tallazoNews);
                    // SaveChangesAsync returns the number of rows written, and Convert.ToBoolean
                    // turns any non-zero count into true, so writing 0 rows takes the failure
                    // branch.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        // Serialized after saving, so the JSON carries the values Entity Framework
                        // wrote back to the entity during the save.
                        ResponseMessage.Data = JsonConvert.SerializeObject(tallazoNews);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Tallazo News");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Tallazo News");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Looks the record up by id without change tracking and without an IsValid filter, so a
        /// soft-deleted record is still returned here.
        /// </summary>
        public async Task<string> GetDataById(long TallazoNewsId)
        {
            try
            {
                var data = await _context.TallazoNews.AsNoTracking().Where(p => p.TallazoNewsId == TallazoNewsId).FirstOrDefaultAsync();
                if (data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "TallazoNews");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Soft delete: marks the row invalid and stamps the modifier instead of removing it. The
        /// existence check ignores IsValid, so an id that was already deleted passes the check and
        /// is written again.
        /// </summary>
        public async Task<string> Delete(long TallazoNewsId, long LoginUserId)
        {
            try
            {
                if (!await _context.TallazoNews.AnyAsync(p => p.TallazoNewsId == TallazoNewsId))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "TallazoNews");
                }
                else
                {
                    // FindAsync first checks entities already tracked by this context before it
                    // queries the database, and it returns null if the row is not found.
                    var tallazoNews = await _context.TallazoNews.FindAsync(TallazoNewsId);
                    if (tallazoNews != null)
                    {
                        // Once IsValid is false, the row no longer appears in List, the paging
                        // queries or the duplicate checks in Add and Update, but GetDataById still
                        // finds it.
                        tallazoNews.IsValid = false;
                        tallazoNews.ModifiedBy = LoginUserId;
                        tallazoNews.ModifiedDate = DateTime.UtcNow;
                        _context.Update(tallazoNews);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(tallazoNews);
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "TallazoNews");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "TallazoNews");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "TallazoNews");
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
        /// Overwrites a record with the given object after checking that no other valid row,
        /// meaning one with a different id, uses its Title or its Url. Excluding the record's own
        /// id lets an update keep its existing title and url.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId)
        {
            if (await _context.TallazoNews.AnyAsync(p => (p.Title == tallazoNews.Title && p.TallazoNewsId != tallazoNews.TallazoNewsId)
                    && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "TallazoNews");
            }
            else if (_context.TallazoNews.Any(p => (p.Url== tallazoNews.Url && p.TallazoNewsId != tallazoNews.TallazoNewsId)
                    && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "TallazoNews Url");
            }
            else
            {
                try
                {
                    tallazoNews.ModifiedBy = LoginUserId;
                    tallazoNews.ModifiedDate = DateTime.UtcNow;
                    // Setting the entry to Detached and then calling Update attaches the passed
                    // object in the Modified state. Every mapped property is then written from
                    // that object, including fields the caller supplied or left at defaults, such
                    // as CreatedBy and CreatedDate.
                    _context.Entry(tallazoNews).State = EntityState.Detached;
                    _context.Update(tallazoNews);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "TallazoNews");
                        ResponseMessage.Data = JsonConvert.SerializeObject(tallazoNews);
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "TallazoNews");
                    }
                }
                catch (System.Exception ex)
                {

                    throw ex;
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Returns every row that is both valid and active. A count query first chooses between the
        /// list and a no-data message, and a second query then loads the rows.
        /// </summary>
        public async Task<string> List()
        {
            try
            {
                if (await _context.TallazoNews.CountAsync(p => p.IsValid == true && p.IsActive == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.TallazoNews
                                                        .Where(p => p.IsValid == true && p.IsActive == true).ToListAsync());

                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "TallazoNews");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one page of valid records whose lowercased Title contains the lowercased search
        /// text, sorted by the named column (ModifiedDate when none is given). It also returns the
        /// number of matching rows across all pages.
        /// </summary>
        public async Task<Tuple<string, int>> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                    OrderBy = "ModifiedDate";

                if (string.IsNullOrWhiteSpace(SearchText))
                    SearchText = string.Empty;

                int TotalCount = 0;

                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // The count uses the same filter as the page query but without ordering or paging,
                // so it covers every page. When hasSearchText is false, the title is compared with
                // itself and every title matches. An empty SearchText also matches every title.
                TotalCount = await _context.TallazoNews.Where(p => (p.Title.ToLower().Contains(hasSearchText == true ? SearchText.ToLower() : p.Title.ToLower()))
                                                          && p.IsValid == true).CountAsync();


                // The string overload of OrderBy receives the column name and OrderDir ("desc" by
                // default). PageNumber starts at 1: for example, PageNumber 3 with PageSize 10
                // skips (3-1)*10 = 20 rows and takes the next 10.
                return new Tuple<string, int>(SerializeObjectExtensions.SerializeObjectWithLoopHandling(
                        await _context.TallazoNews
                         .Where(p => (p.IsValid == true && p.Title.ToLower().Contains(hasSearchText == true ? SearchText.ToLower() : p.Title.ToLower())))
                              .AsQueryable().OrderBy(OrderBy, OrderDir)
                         .Skip((PageNumber - 1) * PageSize)
                         .Take(PageSize).ToListAsync()
                    ), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Stores the lowercased FileUrl in the record's Images field and refreshes ModifiedDate,
        /// but leaves ModifiedBy unchanged. The method returns void, so the outcome, including the
        /// not-found case, goes only into the shared ResponseMessage. A null FileUrl throws at
        /// ToLower before anything is saved.
        /// </summary>
        public void MapFileUrl(long TallazoNewsId, string FileUrl)
        {
            try
            {
                var tallazoNews = _context.TallazoNews
                              .Find(TallazoNewsId);
                if (tallazoNews != null)
                {
                    tallazoNews.Images = FileUrl.ToLower();
                    tallazoNews.ModifiedDate = DateTime.UtcNow;
                    _context.Update(tallazoNews);
                    // A synchronous save, unlike the other methods. A count of zero rows written
                    // becomes false and sets the not-updated message.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Images News");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Images New");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Images New");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Same search, count and paging as GetNewsData; the only difference is that the default
        /// sort column is CreatedDate instead of ModifiedDate.
        /// </summary>
        public async Task<Tuple<string, int>> GetTallazoNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                    OrderBy = "CreatedDate";

                if (string.IsNullOrWhiteSpace(SearchText))
                    SearchText = string.Empty;

                int TotalCount = 0;

                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                TotalCount = await _context.TallazoNews.Where(p => (p.Title.ToLower().Contains(hasSearchText == true ? SearchText.ToLower() : p.Title.ToLower()))
                                                          && p.IsValid == true).CountAsync();


                return new Tuple<string, int>(SerializeObjectExtensions.SerializeObjectWithLoopHandling(
                        await _context.TallazoNews
                         .Where(p => (p.IsValid == true && p.Title.ToLower().Contains(hasSearchText == true ? SearchText.ToLower() : p.Title.ToLower())))
                              .AsQueryable().OrderBy(OrderBy, OrderDir)
                         .Skip((PageNumber - 1) * PageSize)
                         .Take(PageSize).ToListAsync()
                    ), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }

}
