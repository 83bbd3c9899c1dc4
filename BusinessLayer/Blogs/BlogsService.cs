/*
 * Provides create, read, update, soft-delete and paged search operations for blog records through
 * the injected database context, and keeps a URL mapping row of Type 1 in step with each blog's
 * BlogUrl. Most methods return the shared ResponseMessage serialized to JSON, while the two paged
 * searches return a tuple of page JSON and total count instead. ResponseMessage is one instance
 * per service object, and each method sets only some of its fields, so a value left by an earlier
 * call on the same instance (for example an ErrorMessage) is still present in later output. Add
 * and Update write the blog and its mapping inside one transaction.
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

namespace BusinessLayer.Blogs
{
    public class BlogsService : IBlogs
    {
        #region Dependency Inejection
        private readonly DatabaseContext _context;
        /// <summary>
        /// Reused by every method on this instance; its fields are overwritten per call, never
        /// reset.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();
        public BlogsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        #endregion

        public async Task<string> Add(ModelLayer.DatabaseModels.Blogs blogs,long LoginUserId)
        {
            try
            {
                // Title and URL uniqueness are checked only against blogs with IsValid true, so a
                // soft-deleted blog's title or URL can be taken again.
                if (await _context.Blogs.AnyAsync(p => p.BlogTitle == blogs.BlogTitle && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", blogs.BlogTitle);
                }              
                else if (await _context.Blogs.AnyAsync(p => p.BlogUrl == blogs.BlogUrl && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", blogs.BlogUrl);
                }
                else if (await _context.URLMapping.AnyAsync(p => p.Url == blogs.BlogUrl && p.Type == 1))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", blogs.BlogUrl);
                }
                else
                {
                    using (var Trasaction = _context.Database.BeginTransaction())
                    {
                        // Audit fields are set on the incoming object, so any CreatedBy or
                        // CreatedDate the caller sent is replaced.
                        blogs.CreatedBy = LoginUserId;
                        blogs.CreatedDate = DateTime.UtcNow;
                        await _context.AddAsync(blogs);
                        // SaveChangesAsync returns the number of written rows; Convert.ToBoolean
                        // makes any nonzero count true and zero false.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            // BlogID is read only after the first save, so the mapping's TypeId
                            // refers to the blog as stored.
                            URLMapping url = new URLMapping
                            {
                                TypeId = blogs.BlogID,
                                Type = 1,
                                Url = blogs.BlogUrl,
                            };
                            _context.Add(url);
                            // The mapping save runs inside the same transaction, and Commit
                            // follows it, so an exception here leaves both rows uncommitted when
                            // the using block disposes the transaction.
                            _context.SaveChanges();
                            Trasaction.Commit();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(blogs);
                            ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Blog");
                        }
                        else
                        {
                            Trasaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Blog");
                        }
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> GetDataById(long BlogId)
        {
            try
            {
                // No IsValid filter, so soft-deleted blogs are returned here too, unlike
                // GetBlogsDataById.
                var data = await _context.Blogs.AsNoTracking().Where(p => p.BlogID == BlogId).FirstOrDefaultAsync();
                if (data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> Delete(long BlogId,long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so a blog that is already soft-deleted
                // passes and is marked deleted again.
                if (!await _context.Blogs.AnyAsync(p => p.BlogID == BlogId))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                }
                else
                {
                    #region Delte Blog
                    var blog = await _context.Blogs.FindAsync(BlogId);
                    // Every Type 1 mapping for the blog is loaded so that all of them are removed
                    // together with the soft delete.
                    var url = await _context.URLMapping.Where(p => p.TypeId == BlogId && p.Type == 1).ToListAsync();
                    if (blog != null)
                    {
                        // The blog row is kept and only flagged invalid, while its URL mappings
                        // are physically removed; e.g. one blog with two mappings makes
                        // SaveChangesAsync return 3.
                        blog.IsValid = false;
                        blog.ModifiedBy = LoginUserId;
                        blog.ModifiedDate = DateTime.UtcNow;
                        _context.Blogs.Update(blog);
                        _context.RemoveRange(url);                        
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(blog);
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Blog");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Blog");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                    }
                    #endregion
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> Update(ModelLayer.DatabaseModels.Blogs blogs,long LoginUserId)
        {
            // Both uniqueness checks exclude the blog being updated and all invalid blogs, and
            // unlike Add there is no check against URLMapping.
            if (await _context.Blogs.AnyAsync(p => p.BlogTitle == blogs.BlogTitle && p.BlogID != blogs.BlogID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Blog BlogTitle");
            }
            else if (_context.Blogs.Any(p => p.BlogUrl == blogs.BlogUrl && p.BlogID != blogs.BlogID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Blog Url");
            }
            else
            {
                try
                {
                    using (var Trasaction = _context.Database.BeginTransaction())
                    {
                        blogs.ModifiedBy = LoginUserId;
                        blogs.ModifiedDate = DateTime.UtcNow;
                        // Detaching the incoming object keeps FindAsync from returning that same
                        // instance if it is tracked, so obj is loaded as a separate tracked
                        // entity.
                        _context.Entry(blogs).State = EntityState.Detached;
                        var obj = await _context.Blogs.FindAsync(blogs.BlogID);
                        if (obj == null)
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                            // Returning inside the using block disposes the transaction without
                            // commit; nothing has been saved at this point.
                            return JsonConvert.SerializeObject(ResponseMessage);
                        }
                        obj.ModifiedBy = LoginUserId;
                        obj.ModifiedDate = DateTime.UtcNow;
                        // SetValues copies every matching property of the incoming object onto the
                        // tracked one, so fields the caller left unset (such as CreatedBy or
                        // CreatedDate) overwrite the stored values; the two assignments above are
                        // replaced by the same values from blogs.
                        _context.Entry(obj).CurrentValues.SetValues(blogs);
                        _context.Blogs.Update(obj);
                        // Uses the blog's existing Type 1 mapping if there is one, otherwise a new
                        // mapping with only TypeId set, and in both cases gives it the new URL.
                        var url = _context.URLMapping.Where(p => p.TypeId == blogs.BlogID && p.Type == 1).FirstOrDefault() ?? new URLMapping { TypeId = blogs.BlogID };
                        url.Url = blogs.BlogUrl;
                        url.Type = 1;
                        url.ModifiedBy = LoginUserId;
                        _context.URLMapping.Update(url);
                        // One save writes the blog and its mapping; a zero count rolls back and
                        // reports DataNotFound rather than DataNotUpdated.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            Trasaction.Commit();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Blog");
                            ResponseMessage.Data = JsonConvert.SerializeObject(blogs);
                        }
                        else
                        {
                            Trasaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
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
        public async Task<string> List()
        {
            try
            {
                // The count filters only on IsValid and IsActive while the returned list also
                // needs BlogStatus 2, so with three valid active blogs all in status 1 the result
                // is IsSuccess true with Data "[]".
                if (await _context.Blogs.CountAsync(p => p.IsValid == true && p.IsActive == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Blogs.Where(p => p.IsValid == true && p.IsActive == true && p.BlogStatus == 2).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Blog");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> GetBlogsDropdown()
        {
            try
            {
                // Returns every valid blog, newest CreatedDate first, regardless of IsActive or
                // status; IsSuccess is true even for an empty list.
                var data = await _context.Blogs.Where(p=> p.IsValid == true).OrderByDescending(p=> p.CreatedDate).ToListAsync();
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(data);
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<Tuple<string, int>> GetBlogData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // Default sort column when the caller gives none; OrderDir defaults to "desc"
                    // through the parameter.
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                var TotalCount = 0;
                // The literal text "null" counts as no search, as do empty and whitespace input.
                var hasSearchText = !string.IsNullOrWhiteSpace(SearchText) && SearchText != "null";
                // Without a search term each title is tested for containing itself, which matches
                // every row with a title, so the filter reduces to IsValid; with a term the match
                // ignores case, e.g. "net" matches "ASP.NET Tips".
                TotalCount = await _context.Blogs.Where(p => p.BlogTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.BlogTitle.ToLower())
                && p.IsValid == true).CountAsync();

                // The page query uses the same filter as the count so TotalCount matches the full
                // result set; PageNumber is 1-based, e.g. page 3 with size 10 skips 20 rows and
                // takes 10.
                return new Tuple<string, int>(
                    (await _context.Blogs.Where(p => p.IsValid == true && p.BlogTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.BlogTitle.ToLower()))
                    .AsQueryable().
                    OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);

            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Public counterpart of GetBlogData that also needs BlogStatus 2 in both the count and the
        /// page.
        /// </summary>
        public async Task<Tuple<string, int>> GetBlogDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // Sorts by PublishedDate when no column is given, where the admin search uses
                    // ModifiedDate.
                    OrderBy = "PublishedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                var TotalCount = 0;
                var hasSearchText = !string.IsNullOrWhiteSpace(SearchText) && SearchText != "null";
                TotalCount = await _context.Blogs.Where(p => p.BlogTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.BlogTitle.ToLower()) 
                && p.BlogStatus == 2 && p.IsValid == true).CountAsync();

                return new Tuple<string, int>(
                    (await _context.Blogs.Where(p => p.IsValid == true && p.BlogStatus == 2 && p.BlogTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.BlogTitle.ToLower()))
                    .AsQueryable().
                    OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> BlogListByCategory(long Id)
        {
            try
            {
                // The count looks at valid blogs in every category, so a category with none of
                // them still gives IsSuccess true and an empty list; only when no valid blog
                // exists at all is NoDataFound set.
                if (await _context.Blogs.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Blogs.Where(p => p.IsValid == true && p.CategoryID == Id).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Blog");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }        
        /// <summary>
        /// Returns nothing; its outcome is left only in ResponseMessage on this instance.
        /// </summary>
        public void MapFileUrl(long BlogId, List<Tuple<string, string>> FileUrlData)
        {
            try
            {
                var blog = _context.Blogs.Find(BlogId);
                if(blog != null)
                {
                    // Each tuple's Item1 names the target, and Item2 is the URL; a later tuple
                    // overwrites an earlier one for the same target.
                    foreach (Tuple<string, string> item in FileUrlData)
                    {
                        // Any Item1 other than "bannerimage", compared ignoring case, sets
                        // CardImage; e.g. ("BannerImage","A.png") and ("card","B.PNG") give
                        // BannerImage "a.png" and CardImage "b.png".
                        if(item.Item1.ToLower().ToLower() == "bannerimage")
                        {
                            blog.BannerImage = item.Item2.ToLower();
                        }
                        else
                        {
                            blog.CardImage = item.Item2.ToLower();
                        }

                    }

                    // Runs even for an empty list, so the save still writes ModifiedDate and
                    // reports success.
                    blog.ModifiedDate = DateTime.UtcNow;
                    _context.Blogs.Update(blog);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Blog image");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Blog");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blog");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> GetURLMappingByUrl(string Url)
        {
            try
            {
                // Matches the URL exactly and across every mapping Type, not only blogs; when
                // several rows share the URL, the first one returned is used.
                if (await _context.URLMapping.AnyAsync(p => p.Url == Url))
                {
                    var data = await _context.URLMapping.Where(p => p.Url == Url).FirstOrDefaultAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blogs");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> GetBlogsDataById(long BlogID)
        {
            try
            {
                // Only valid blogs are found here, so the lookup below, which has no IsValid
                // filter, always finds the same row.
                if (await _context.Blogs.AnyAsync(p => p.BlogID == BlogID && p.IsValid == true))
                {
                    var data = await _context.Blogs.AsNoTracking().Where(p => p.BlogID == BlogID).FirstOrDefaultAsync();
                    // A CategoryID of zero or below leaves Category null; a positive ID that
                    // matches no category also leaves it null.
                    if (data.CategoryID > 0)
                        data.Category = await _context.Categories.AsNoTracking().Where(p => p.CategoryId == data.CategoryID).FirstOrDefaultAsync();
                    
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Blogs");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
