/*
 * Creates, reads, soft-deletes, updates, lists and pages articles through an Entity Framework Core
 * context, and returns most results as a JSON-serialized ResponseModel rather than as entities.
 * Every method writes into one ResponseModel held by the service, so any property a call does not
 * set keeps the value left by an earlier call on the same instance. Deletion only sets IsValid to
 * false, and the duplicate checks, List and GetCaseData consider only rows where IsValid is true.
 * A save counts as successful when SaveChanges reports at least one written entry.
 */
using DataLayer;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;

namespace BusinessLayer.Article
{
    using Article = ModelLayer.DatabaseModels.Article;

    public class ArticleService : IArticle
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Created once per service and never reset, so a failed call can still carry Data or
        /// SuccessMessage from a previous successful call.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();
        public ArticleService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }
        public async Task<string> Add(Article article, long LoginUserId)
        {
            try
            {
                // Only valid articles count as duplicates, so a soft-deleted article's title can
                // be reused; unlike Update, the Url is not checked here.
                if (await _context.Article.AnyAsync(p => p.Title == article.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    // The placeholder gets the article's own title here, while the other messages
                    // in this file insert the word "Article".
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", article.Title);
                }
                else
                {
                    article.CreatedBy = LoginUserId;
                    article.CreatedDate = DateTime.UtcNow;
                    await _context.AddAsync(article);
                    // SaveChangesAsync returns the number of entries written; Convert.ToBoolean
                    // turns 0 into false and any other count into true.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(article);
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataAdded.Replace("@Type", "Article");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotAdded.Replace("@Type", "Article");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> GetDataById(long ArticleID)
        {
            try
            {
                // AsNoTracking keeps the read-only entity out of the change tracker; IsValid is
                // not filtered, so soft-deleted articles are still returned.
                Article article = await _context.Article.AsNoTracking().Where(p => p.ArticleID == ArticleID).FirstOrDefaultAsync();
                if (article != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(article);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Article");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> Delete(long ArticleID, long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so deleting an already-deleted article
                // succeeds again and refreshes ModifiedBy and ModifiedDate.
                if (!await _context.Article.AnyAsync(p => p.ArticleID == ArticleID))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Article");
                }
                else
                {
                    Article article = await _context.Article.FindAsync(ArticleID);
                    // The null branch covers a row that disappears between the AnyAsync check and
                    // the FindAsync load.
                    if (article != null)
                    {
                        // A soft delete: the row stays in the table and only drops out of queries
                        // that filter on IsValid.
                        article.IsValid = false;
                        article.ModifiedBy = LoginUserId;
                        article.ModifiedDate = DateTime.UtcNow;
                        _context.Update(article);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(article);
                            ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataDeleted.Replace("@Type", "Article");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotDeleted.Replace("@Type", "Article");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Article");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> Update(Article article, long LoginUserId)
        {
            // Title and Url must each be unique among the other valid articles; the current row is
            // excluded by its ArticleID, so keeping its own title or url passes.
            if (await _context.Article.AnyAsync(p => p.Title == article.Title && p.ArticleID != article.ArticleID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "Article");
            }
            else if (_context.Article.Any(p => p.Url == article.Url && p.ArticleID != article.ArticleID && p.IsValid == true) == true)
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.AlreadyExists.Replace("@Type", "Article Url");
            }
            else
            {
                try
                {
                    article.ModifiedBy = LoginUserId;
                    article.ModifiedDate = DateTime.UtcNow;
                    // Setting the entry to Detached drops any tracking of this same instance, so
                    // the Update below attaches it again with every property marked Modified.
                    // Every column is then written from the caller's object, including CreatedBy
                    // and CreatedDate.
                    _context.Entry(article).State = EntityState.Detached;
                    _context.Update(article);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataUpdated.Replace("@Type", "Article");
                        ResponseMessage.Data = JsonConvert.SerializeObject(article);
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        // When nothing is written, this reports the article as not found rather
                        // than as not updated.
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Article");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> List()
        {
            try
            {
                // The count is a separate query before the fetch; with no valid, active rows the
                // call reports failure with NoDataFound instead of returning an empty list.
                if (await _context.Article.CountAsync(p => p.IsValid == true && p.IsActive == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.Article.Where(p => p.IsValid == true && p.IsActive == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.NoDataFound.Replace("@Type", "Article");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one page of valid articles as JSON together with the total number of matches
        /// before paging. PageNumber starts at 1.
        /// </summary>
        public async Task<Tuple<string, int>> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // With no sort column given, results are ordered by ModifiedDate, descending
                    // unless OrderDir says otherwise.
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                var TotalCount = 0;
                // After the line above, blank input is already string.Empty, so this is false only
                // for the literal text "null". In that case each title is compared with itself,
                // which matches every title. An empty search string also matches every title
                // through Contains(""). For "abc", only titles containing "abc" in any letter case
                // match.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                TotalCount = await _context.Article.Where(p => (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                                                   && p.IsValid == true).CountAsync();
                // Count and page use the same filter, so TotalCount agrees with the rows being
                // paged. With PageNumber 3 and PageSize 10, rows 21 to 30 are returned.
                var data = await (_context.Article.Where(p => p.IsValid == true && (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())))
                                  .AsQueryable().OrderBy(OrderBy, OrderDir)
                                  .Skip((PageNumber - 1) * PageSize).Take(PageSize)).ToListAsync();

                return new Tuple<string, int>(data.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves synchronously and returns nothing; the outcome is left only in the shared
        /// ResponseMessage. ModifiedBy is not updated here.
        /// </summary>
        public void MapFileUrl(long ArticleID, string FileUrl)
        {
            try
            {
                Article existedData = _context.Article.Find(ArticleID);
                if (existedData != null)
                {
                    // The url is stored in lower case; a null FileUrl throws here, and the
                    // exception is rethrown by the catch below.
                    existedData.CardImage = FileUrl.ToLower();
                    existedData.ModifiedDate = DateTime.UtcNow;
                    _context.Update(existedData);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = UtilityLayer.StaticMessages.Messages.DataUpdated.Replace("@Type", "Article");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotUpdated.Replace("@Type", "Article");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = UtilityLayer.StaticMessages.Messages.DataNotFound.Replace("@Type", "Article");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
