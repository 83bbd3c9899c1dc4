/*
 * Stores URL redirection rules as OldUrl/NewUrl rows and returns them as JSON. It offers a list of
 * active rules, lookups by ID or by old URL, add, full update, soft delete, and a searchable,
 * sorted, paged listing. Rows are never removed: Delete clears IsValid, and most reads filter on
 * IsValid, while GetDataById and the existence checks in Update and Delete do not. Every method
 * except the paged listing reports through the one ResponseModel held by the service, serialized
 * to a string.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;



namespace BusinessLayer.Redirection
{
    public class RedirectionService : IRedirection
    {
        private readonly DatabaseContext _context;
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        public RedirectionService(DatabaseContext DatabaseContext)
        {
            this._context = DatabaseContext;
        }


        public async Task<string> List()
        {
            try
            {
                // Checking AnyAsync first means an empty set of active rules returns DataNotFound
                // instead of a success with an empty list, at the cost of a second query when
                // rules exist.
                if (await _context.Redirection.AnyAsync(p => p.IsValid == true))
                {
                    var data = await _context.Redirection.Where(p => p.IsValid == true).ToListAsync(); 

                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);

                }

                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Redirection"); 

                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        
        public async Task<string> Add(ModelLayer.DatabaseModels.Redirection redirection)
        {
            try
            {
                await _context.AddAsync(redirection);

                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // Serialized after saving, so the response includes a key the database
                    // generated on insert.
                    ResponseMessage.Data = JsonConvert.SerializeObject(redirection);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "URL");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "URL");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Update(ModelLayer.DatabaseModels.Redirection redirection)
        { 
            try
            {
                // Existence is checked without an IsValid filter, so a soft-deleted rule can still
                // be updated.
                if (await _context.Redirection.AnyAsync(p => p.RedirectionId == redirection.RedirectionId) == true)
                {
                    // Update attaches the incoming object and marks every property modified, so
                    // the whole row is replaced with the caller's values, IsValid and dates
                    // included; the caller must send the full entity, not only the changed fields.
                    _context.Entry(redirection).State = EntityState.Detached;   
                    _context.Update(redirection);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        // Reads the row back with a fresh query so the response shows what is
                        // stored after the save.
                        ResponseMessage.Data = JsonConvert.SerializeObject(_context.Redirection.Where(p => p.RedirectionId == redirection.RedirectionId).FirstOrDefault()); 
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "URL");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "URL");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Redirection");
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

                // No IsValid filter here, so deleting an already deleted rule succeeds again and
                // only refreshes ModifiedDate.
                if (await _context.Redirection.AnyAsync(p => p.RedirectionId == Id) == false)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Url");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }

                // FindAsync returns a tracked entity or queries by key; the null branch below is
                // reached only if the row disappears between the two calls.
                var data = await _context.Redirection.FindAsync(Id);

                if (data != null)
                {
                    // Soft delete: the row stays, and readers that filter on IsValid stop seeing
                    // it.
                    data.IsValid = false;
                    data.ModifiedDate = DateTime.UtcNow;

                    _context.Update(data);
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
                // AsNoTracking reads without attaching the entity, and there is no IsValid filter,
                // so deleted rules are returned too.
                var data = await _context.Redirection.AsNoTracking().Where(p => p.RedirectionId == Id).FirstOrDefaultAsync();
                if (data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Faqs");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetDataByUrl(string url)
        {
            try
            {
                // The match ignores case and surrounding spaces on both sides, so " /Old-Page "
                // finds a stored "/old-page"; only active rules count, and FirstOrDefault takes
                // one when several share the same old URL.
                var data = await _context.Redirection.AsNoTracking().Where(p => p.OldUrl.Trim().ToLower().Equals(url.Trim().ToLower()) && p.IsValid==true).FirstOrDefaultAsync();  

                if (data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Faqs");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        public async Task<Tuple<string, int>> GetRedirectionData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir ="desc")
        {
            try
            {
                // A missing sort column falls back to ModifiedDate; together with the default
                // OrderDir of "desc" this gives the sort used when the caller supplies neither.
                if (string.IsNullOrWhiteSpace(OrderBy))
                { OrderBy = "ModifiedDate"; }
                if (string.IsNullOrWhiteSpace(SearchText))
                { SearchText = string.Empty; }

                int TotalCount = 0;
                List<ModelLayer.DatabaseModels.Redirection> Data = new List<ModelLayer.DatabaseModels.Redirection>();

                // hasSearchText is false only for the literal text "null". Blank input becomes the
                // empty string, which every non-null URL contains, and "null" compares each column
                // with itself, so in both cases only IsValid filters.
                bool hasSearchText = (string.IsNullOrWhiteSpace(SearchText) || SearchText != "null") ? true : false;
          
                // TotalCount uses the same filter with no paging, so it counts all matches, for
                // example 45, while Data holds only one page of them.
                TotalCount = await _context.Redirection.Where(p =>(p.OldUrl.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.OldUrl.ToLower()) || p.NewUrl.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewUrl.ToLower())) &&  p.IsValid == true).CountAsync(); 
              
              
                // PageNumber is 1-based: page 3 with size 10 gives Skip(20).Take(10), rows 21 to
                // 30 of the sorted result; sorting goes through the OrderBy extension from
                // UtilityLayer.Extensions, which takes the column name and direction as strings.
                Data = await _context.Redirection.Where(p => p.IsValid == true && (p.OldUrl.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.OldUrl.ToLower())
                    || p.NewUrl.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.NewUrl.ToLower()))).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
          
                // Returns the page as JSON with the total count beside it instead of wrapping them
                // in ResponseModel.
                return new Tuple<string, int>(Data.SerializeObjectWithLoopHandling(), TotalCount);
          
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
