/*
 * Runs paged search, create, read, update and soft delete over the Placeholders table through an
 * EF Core DatabaseContext, returning every result as a JSON string. Every method except the paged
 * search writes its outcome into the shared ResponseModel field and returns it serialized.
 * Deletion only sets IsValid to false. Search, listing and the duplicate check in Add consider
 * only valid rows, while lookups by id in Update, GetPlaceholderById and Delete do not filter on
 * IsValid.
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
using UtilityLayer;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.Placeholders
{
    public class PlaceholderService : IPlaceholder
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// One instance is shared by all methods of this service object, so values written by one
        /// call stay on it for any later call on the same instance.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();
        public PlaceholderService(DatabaseContext DatabaseContext)
        {
            this._context = DatabaseContext;
        }
        /// <summary>
        /// Returns the serialized page together with the count of all matching valid rows.
        /// PageNumber is 1-based: PageNumber 3 with PageSize 10 skips 20 rows and takes the next
        /// 10.
        /// </summary>
        public async Task<Tuple<string, int>> GetPlaceholderData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // Without an explicit column, the newest-modified rows come first under the
                    // default descending direction.
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                // This is false only when SearchText is the literal string "null". In that case
                // the filter compares each Text with itself, so every valid row matches. An empty
                // SearchText also matches every row, because Contains with an empty string is
                // true.
                var hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // Uses the same filter as the page query but without Skip and Take, so the count
                // spans all pages for the caller's pager.
                TotalCount = await _context.Placeholders.Where(p => p.Text.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Text.ToLower()) && p.IsValid == true).CountAsync();

                // Matching is case-insensitive because both sides are lowered before Contains.
                var PlaceholderData = await _context.Placeholders.Where(p => p.IsValid == true && p.Text.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Text.ToLower()))
                                       .AsQueryable()
                                       .OrderBy(OrderBy, OrderDir)
                                       .Skip((PageNumber - 1) * PageSize)
                                       .Take(PageSize)
                                       .ToListAsync();
                return new Tuple<string, int>(PlaceholderData.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Add(string Text, string Value, long LoginUserId)
        {
            try
            {
                // The duplicate check is an exact Text match among valid rows only, so Text from a
                // soft-deleted placeholder can be added again.
                if (await _context.Placeholders.AnyAsync(p => p.Text == Text && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Text");
                }
                else
                {
                    ModelLayer.DatabaseModels.Placeholders data = new ModelLayer.DatabaseModels.Placeholders()
                    {
                        Text = Text,
                        Value = Value
                    };
                    await _context.AddAsync(data);

                    // SaveChangesAsync returns the number of affected rows, and Convert.ToBoolean
                    // treats any nonzero count as success and zero as failure.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Placeholder");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Placeholder");
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }         
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public async Task<string> Update(long PlaceholderId, string Text, string Value, long LoginUserId)
        {
            try
            {
                // The row is loaded and tracked whatever its IsValid value, so soft-deleted
                // placeholders can still be edited.
                var placeholder = _context.Placeholders.Where(p => p.PlaceholderId == PlaceholderId).FirstOrDefault();
                if (placeholder != null)
                {
                    placeholder.Text = Text;
                    placeholder.Value = Value;
                    placeholder.ModifiedDate = DateTime.UtcNow;
                    placeholder.ModifiedBy = LoginUserId;

                    // FindAsync returns the entity the context already tracks from the query
                    // above, so data and placeholder are the same instance here.
                    var data = await _context.Placeholders.FindAsync(placeholder.PlaceholderId);
                    data.ModifiedBy = LoginUserId;
                    data.ModifiedDate = DateTime.UtcNow;
                    // Copies placeholder's current property values onto the tracked entry,
                    // including the new Text, Value and audit fields.
                    _context.Entry(data).CurrentValues.SetValues(placeholder);
                    // Marks every property of the entity as modified, so the save writes all
                    // columns, not only the changed ones.
                    _context.Update(data);

                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Placeholder");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Placeholder");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Placeholder");
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public string GetPlaceholderById(long Id)
        {
            try
            {
                // The read uses AsNoTracking and does not filter on IsValid, so soft-deleted rows
                // are returned as well.
                var getData = _context.Placeholders.AsNoTracking().Where(e => e.PlaceholderId == Id).FirstOrDefault();
                if (getData != null)
                {
                    ResponseMessage.IsSuccess = true;
                    // Data carries the entity as its own JSON string, nested inside the outer
                    // serialized response. ReferenceLoopHandling.Ignore skips navigation
                    // properties that would point back into the graph.
                    ResponseMessage.Data = JsonConvert.SerializeObject(getData, new JsonSerializerSettings()
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Placeholders");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so deleting an already-deleted row passes
                // and rewrites its audit fields.
                if (!await _context.Placeholders.AnyAsync(p => p.PlaceholderId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Placeholders");
                }
                else
                {
                    var data = await _context.Placeholders.FindAsync(Id);
                    if (data != null)
                    {
                        // The delete is soft: the row stays in the table and drops out of List,
                        // the paged search and the duplicate check.
                        data.IsValid = false;
                        data.ModifiedBy = LoginUserId;
                        data.ModifiedDate = DateTime.UtcNow;
                        _context.Update(data);
                        // This save runs synchronously inside the async method, with the same
                        // nonzero-means-success rule as the other saves.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Placeholders");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Placeholders");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Placeholders");
                    }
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
                // An empty set of valid rows is reported as a DataNotFound failure rather than as
                // a successful empty list.
                if (await _context.Placeholders.AnyAsync(p => p.IsValid == true))
                {
                    var getData = await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    // Unlike GetPlaceholderById, this serialization uses default settings, with no
                    // ReferenceLoopHandling option.
                    ResponseMessage.Data = JsonConvert.SerializeObject(getData);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Placeholders");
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
