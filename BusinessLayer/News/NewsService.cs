/*
 * Manages News records through an Entity Framework Core DatabaseContext: adding, reading, updating
 * and soft-deleting them (IsValid set to false), paging and searching lists, and attaching image
 * URLs. Most methods fill the one ResponseModel held in the ResponseMessage field and return it
 * serialized as JSON, while the two paging methods return a tuple of the serialized list and the
 * total match count. Because that field lives as long as the instance, a later call on the same
 * instance can still carry Data or message text set by an earlier call unless it overwrites them.
 * Add and Update reject a title or URL already used by another record whose IsValid is true.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.ENum.Constants;
using UtilityLayer.Extensions;
using static UtilityLayer.ENum.EnumToName;

namespace BusinessLayer.News
{
    /// <summary>
    /// One instance holds one context and one response object, and every method writes into that
    /// same response object.
    /// </summary>
    public class NewsService : INews
    {
        /// <summary>
        /// Create Private Context/Variable.
        /// </summary>
        private readonly DatabaseContext _context;

        /// <summary>
        /// Create Private ResponseMessage Parameter.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();


        /// <summary>
        /// Create Constructor for Dependency Insjection.
        /// </summary>
        /// <param name="DatabaseContext"></param>

        public NewsService(DatabaseContext DatabaseContext)
        {
            // Every query, change and SaveChanges call in this class goes through this context, so
            // entities that one call tracks stay tracked for later calls on the same instance.
            _context = DatabaseContext;
        }


        #region Add,Update,Delete,Get
        /// <summary>
        /// This Method Is Using At Backend for add New Record.
        /// </summary>
        /// <param name="News"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> Add(ModelLayer.DatabaseModels.News News, Int64 LoginUserId)
        {
            // The catch rethrows unchanged, so query and save exceptions reach the caller with
            // their original stack trace.
            try
            {
                // The title check runs first, so when both title and URL collide only the title
                // error is reported. Rows with IsValid false are ignored, which lets a
                // soft-deleted record's title and URL be reused. The equality runs in SQL, so case
                // sensitivity follows the database collation.
                if (await _context.News.AnyAsync(p => p.NewsTitle == News.NewsTitle && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    // The "@Type" placeholder in the shared template is replaced with the title
                    // itself; for a title "Budget" the message names "Budget".
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", News.NewsTitle);
                }
                else if (await _context.News.AnyAsync(p => p.NewsUrl == News.NewsUrl && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "News Url");
                }
                else
                {
                    // The audit fields are set before AddAsync so they are written in the same
                    // insert.
                    News.CreatedBy = LoginUserId;
                    News.CreatedDate = DateTime.UtcNow;

                    await _context.AddAsync(News);

                    // SaveChangesAsync returns the number of rows written, and Convert.ToBoolean
                    // turns 0 into false and any other count into true; one inserted row gives
                    // true.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        // The entity is serialized after the save, so any values EF Core writes
                        // back to it on insert are included.
                        ResponseMessage.Data = JsonConvert.SerializeObject(News);
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataAdded.Replace("@Type", "News");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotAdded.Replace("@Type", "News");
                    }
                }

                // The response is serialized as a whole, so Data ends up as a JSON string nested
                // inside the outer JSON.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Backend for Get News based on News Id.
        /// </summary>
        /// <param name="NewsId"></param>
        /// <returns></returns>
        public async Task<string> GetDataById(Int64 NewsId)
        {
            try
            {
                // AsNoTracking keeps the result out of the context, and there is no IsValid
                // filter, so a soft-deleted record is still returned here, unlike GetNewsDataById.
                var news = await _context.News.AsNoTracking().Where(p => p.NewsId == NewsId).FirstOrDefaultAsync();

                if (news != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(news);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Backend for Update News based on News Id.
        /// </summary>
        /// <param name="News"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> Update(ModelLayer.DatabaseModels.News News, Int64 LoginUserId)
        {
            // Excluding the record's own NewsId lets an update keep its current title or URL
            // without clashing with itself. Only valid records count as clashes.
            if (await _context.News.AnyAsync(p => p.NewsTitle == News.NewsTitle && p.NewsId != News.NewsId && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "News NewsTitle");
            }
            else if (_context.News.Any(p => p.NewsUrl == News.NewsUrl && p.NewsId != News.NewsId && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "News Url");
            }
            else
            {
                try
                {
                    // The find, copy and save steps run inside one transaction, which is committed
                    // only when rows were written. Leaving the using block without a commit,
                    // including the early return below, disposes the transaction and rolls it
                    // back.
                    using (var Trasaction = _context.Database.BeginTransaction())
                    {
                        // These values are set on the incoming object as well, so SetValues below
                        // copies them onto the stored entity too.
                        News.ModifiedBy = LoginUserId;
                        News.ModifiedDate = DateTime.UtcNow;
                        // Detaching the incoming object means the context does not track it for
                        // this key, so FindAsync returns a separately tracked or freshly loaded
                        // entity to copy the values onto.
                        _context.Entry(News).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                        var existing = await _context.News.FindAsync(News.NewsId);
                        if (existing == null)
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                            return JsonConvert.SerializeObject(ResponseMessage);
                        }
                        existing.ModifiedBy = LoginUserId;
                        existing.ModifiedDate = DateTime.UtcNow;
                        // SetValues copies every matching scalar property from the incoming
                        // object, including CreatedBy and CreatedDate. The caller must therefore
                        // send the whole record, because any property left at its default
                        // overwrites the stored value.
                        _context.Entry(existing).CurrentValues.SetValues(News);
                        // Update marks every property as modified, so all columns are written even
                        // when their values are unchanged.
                        _context.Update(existing);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            Trasaction.Commit();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataUpdated.Replace("@Type", "News");
                            // Data holds the incoming object, not the tracked entity the values
                            // were copied onto.
                            ResponseMessage.Data = JsonConvert.SerializeObject(News);
                        }
                        else
                        {
                            Trasaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// This Method Is Using At Backend for Delete News based on News Id.
        /// </summary>
        /// <param name="NewsId"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> Delete(Int64 NewsId, Int64 LoginUserId)
        {
            try
            {
                // Only a valid record can be deleted, so deleting an id that is already
                // soft-deleted or missing returns DataNotFound.
                if (!await _context.News.AnyAsync(p => p.NewsId == NewsId && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                }
                else
                {
                    // This query is tracked, so the flag and audit changes below are picked up by
                    // SaveChangesAsync. The row stays in the table.
                    var News = _context.News.Where(p => p.NewsId == NewsId && p.IsValid).FirstOrDefault();
                    // A soft delete: the list and lookup methods that filter on IsValid stop
                    // returning this record.
                    News.IsValid = false;
                    News.ModifiedBy = LoginUserId;
                    News.ModifiedDate = DateTime.UtcNow;

                    _context.Update(News);

                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(News);
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataDeleted.Replace("@Type", "News");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotDeleted.Replace("@Type", "News");
                    }
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }


        #endregion





        /// <summary>
        /// get all list data by pagination
        /// <para>Search by news title</para>
        /// <para>Sorting by OrderBy(column name) OrderDir(asc,desc), default value is desc</para>
        /// <para>return News list & total count</para>
        /// </summary>
        /// <param name="SearchText"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <param name="OrderDir"></param>
        /// <returns></returns>
        public async Task<Tuple<string, int>> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                // With no sort column given, the list is sorted by ModifiedDate, using OrderDir,
                // which defaults to "desc".
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                // Null or whitespace search text becomes empty, so SearchText is never null below.
                if (String.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                List<ModelLayer.DatabaseModels.News> News = new List<ModelLayer.DatabaseModels.News>();
                // SearchText is non-null here, so this is false only for the literal text "null".
                // For "" it is true and Contains("") matches every title. For "null" it is false
                // and each title is compared with itself, which also matches all. For "tax" it is
                // true and only titles containing "tax" match.
                var hasSearchText = String.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // The count uses the same filter as the page query, without ordering or paging, so
                // it is the total across all pages. Both sides are lowercased, so the match
                // ignores case.
                TotalCount = await _context.News.Where(p => p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower()) && p.IsValid == true).CountAsync();
                // The OrderBy extension takes the column name and direction as strings. Pages
                // start at 1: page 3 with size 10 skips 20 rows and takes 10. The projection fills
                // only the listed columns, and every other property keeps its default.
                News = await _context.News.Where(p => p.IsValid == true && p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                    .Select(p => new ModelLayer.DatabaseModels.News
                    {
                        NewsId = p.NewsId,
                        CardImage = p.CardImage,
                        NewsTitle = p.NewsTitle,
                        IsActive = p.IsActive,
                        BannerImage = p.BannerImage,
                        Industry = p.Industry,
                        CreatedDate = p.CreatedDate
                    }).ToListAsync();
                // The page is serialized with the SerializeObjectWithLoopHandling extension and
                // paired with the total count.
                return new Tuple<string, int>(News.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method Is Using At Frontend for Get Latest News List.
        /// </summary>
        /// <param name="currentItemId"></param>
        /// <param name="industry"></param>
        /// <param name="currentItemCreatedDate"></param>
        /// <returns></returns>
        public async Task<string> GetNewsLatestList(Int64 currentItemId,Int32 industry,DateTime currentItemCreatedDate)
        {
            // The existence check looks only at IsValid. If valid records exist but none are
            // active, the result is a success with an empty list, not DataNotFound.
            if (await _context.News.AnyAsync(p => p.IsValid == true))
            {
                // When an industry is given, only items in that industry created after the current
                // item qualify, newest first, at most three. For the newest item in its industry
                // the list is empty.
                if (industry > 0)
                {
                    var News = await _context.News.AsNoTracking().Where(p => p.NewsId != currentItemId && p.Industry == industry && p.IsActive && p.IsValid && p.CreatedDate > currentItemCreatedDate).OrderByDescending(p => p.CreatedDate).Select(p => new ModelLayer.DatabaseModels.News
                    {
                        NewsTitle = p.NewsTitle,
                        CardImage = p.CardImage,
                        CardImageAltTag = p.CardImageAltTag,
                        CreatedDate = p.CreatedDate,
                        NewsUrl = p.NewsUrl
                    }).Take(3).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(News);
                }
                else
                {
                    // Without an industry, the three newest active, valid items are taken from any
                    // industry, with no date limit, excluding the current item. Ordering after the
                    // projection sorts on the copied CreatedDate, which gives the same order.
                    var News = await _context.News.AsNoTracking().Where(p => p.NewsId != currentItemId && p.IsActive && p.IsValid).Select(p => new ModelLayer.DatabaseModels.News
                    {
                        NewsTitle = p.NewsTitle,
                        CardImage = p.CardImage,
                        CardImageAltTag = p.CardImageAltTag,
                        CreatedDate = p.CreatedDate,
                        NewsUrl = p.NewsUrl
                    }).OrderByDescending(p => p.CreatedDate).Take(3).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(News);
                }

            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
            }

            return JsonConvert.SerializeObject(ResponseMessage);
        }


        /// <summary>
        /// This Method Is Using At Backend for UPdate News File based on Id.
        /// </summary>
        /// <param name="NewsId"></param>
        /// <param name="FileUrlData"></param>
        public void MapFileUrl(Int64 NewsId, List<Tuple<string, string>> FileUrlData)
        {
            // Find returns the entity already tracked for this key or loads it, and the update
            // below saves it through the same context.
            try
            {
                var News = _context.News.Find(NewsId);
                if (News != null)
                {
                    // Each tuple pairs a key with a URL. The key "bannerimage", in any case, sets
                    // BannerImage, and any other key sets CardImage, so a later entry for the same
                    // image replaces an earlier one. A null list throws on enumeration.
                    foreach (var item in FileUrlData)
                    {
                        if (item.Item1.ToLower().ToLower() == "bannerimage")
                        {
                            // The URL is lowercased before it is stored, so "Img/A.PNG" becomes
                            // "img/a.png".
                            News.BannerImage = item.Item2.ToLower();
                        }
                        else
                        {
                            News.CardImage = item.Item2.ToLower();
                        }
                    }

                    // Only ModifiedDate is refreshed here, because this method has no user id to
                    // record.
                    News.ModifiedDate = DateTime.UtcNow;

                    _context.Update(News);

                    // This method returns nothing, so its outcome is left only in the
                    // ResponseMessage field.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataUpdated.Replace("@Type", "News image");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotUpdated.Replace("@Type", "News");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Frontend for Get News based on Id.
        /// </summary>
        /// <param name="NewsId"></param>
        /// <returns></returns>
        public async Task<string> GetNewsDataById(Int64 NewsId)
        {
            try
            {
                // Only a valid record passes this check. The fetch below repeats the same id
                // without the IsValid filter and so reads the same row.
                if (await _context.News.AnyAsync(p => p.NewsId == NewsId && p.IsValid == true))
                {
                    var News = await _context.News.AsNoTracking().Where(p => p.NewsId == NewsId).FirstOrDefaultAsync();

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(News);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Frontend for Get All News.
        /// </summary>
        /// <returns></returns>
        public async Task<string> List()
        {
            try
            {
                // Counting first means an empty set gives NoDataFound rather than an empty list.
                if (await _context.News.CountAsync(p => p.IsValid == true && p.IsActive == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // Data is a JSON array of NewsUrl strings only, not of whole records.
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.News.Where(p => p.IsValid == true && p.IsActive == true).Select(p=>p.NewsUrl).ToListAsync());        
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.NoDataFound.Replace("@Type", "News");
                }


                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Frontend for Get News based on URL.
        /// </summary>
        /// <param name="Url"></param>
        /// <returns></returns>
        public async Task<string> GetNewsDataByUrl(string Url)
        {
            try
            {
                // The URL must belong to a valid record. The same URL condition is repeated in the
                // fetch, so the first matching row is returned.
                if (await _context.News.AnyAsync(p => p.NewsUrl == Url && p.IsValid == true))
                {
                    ModelLayer.DatabaseModels.News news = await _context.News.AsNoTracking().Where(p => p.NewsUrl == Url && p.IsValid == true).FirstOrDefaultAsync();

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(news);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "News");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This Method Is Using At Backend for Get News based on Filter and Search.
        /// </summary>
        /// <param name="Industry"></param>
        /// <param name="SearchText"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <param name="OrderDir"></param>
        /// <returns></returns>
        public async Task<Tuple<string, int>> GetNewsData(Int32 Industry, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                // This overload sorts by CreatedDate when no column is given, unlike the other
                // overload, which uses ModifiedDate.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "CreatedDate";
                }
                if (String.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                List<ModelLayer.DatabaseModels.News> News = new List<ModelLayer.DatabaseModels.News>();
                // This uses the same rule as the other overload: only the literal text "null"
                // turns the title filter off, and empty text matches every title anyway.
                var hasSearchText = String.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // A positive Industry adds an industry filter to both the count and the page
                // query. Zero or a negative value searches all industries.
                if (Industry > 0)
                {
                    TotalCount = await _context.News.Where(p => p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower()) && p.Industry == Industry && p.IsValid == true).CountAsync();
                    // Unlike the other overload, the projection carries ShortDescription,
                    // CardImageAltTag and NewsUrl but not NewsId, so callers link to items by URL.
                    News = await _context.News.Where(p => p.IsValid == true && p.Industry == Industry && p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                    .Select(p => new ModelLayer.DatabaseModels.News
                    {
                        CardImage = p.CardImage,
                        CardImageAltTag = p.CardImageAltTag,
                        NewsTitle = p.NewsTitle,
                        ShortDescription = p.ShortDescription,
                        NewsUrl = p.NewsUrl
                    }).ToListAsync();
                }
                else
                {
                    TotalCount = await _context.News.Where(p => p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower()) && p.IsValid == true).CountAsync();
                    News = await _context.News.Where(p => p.IsValid == true && p.NewsTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewsTitle.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                    .Select(p => new ModelLayer.DatabaseModels.News
                    {
                        CardImage = p.CardImage,
                        CardImageAltTag = p.CardImageAltTag,
                        NewsTitle = p.NewsTitle,
                        ShortDescription = p.ShortDescription,
                        NewsUrl = p.NewsUrl
                    }).ToListAsync();
                }

                // The count and the page are read by separate queries, so the count reflects all
                // matches, not just the rows on this page.
                return new Tuple<string, int>(News.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This Method Is Using At Frontend for Get Industry List.
        /// </summary>
        /// <param name="ParentId"></param>
        /// <returns></returns>
        public string GetIndustryByParentId(Int64 ParentId)
        {
            // One Text/Value pair is built per IndustryType member, where Value is the member's
            // integer and Text comes from GetIndustryName for that integer. The list is built from
            // the enum alone, without querying the database.
            var industries = Enum.GetValues(typeof(IndustryType))
                              .Cast<IndustryType>()
                                   .Select(e => new { Text = GetIndustryName((int)e), Value = (int)e })
                              .ToList();

            ResponseMessage.IsSuccess = true;
            ResponseMessage.Data = JsonConvert.SerializeObject(industries);
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
