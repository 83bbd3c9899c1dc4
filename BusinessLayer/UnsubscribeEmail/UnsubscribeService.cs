/*
 * Records email addresses that opt out of mailings and reads them back, either as a full list or
 * as a filtered, sorted page. Every method works on the Unsubscribe set of the injected
 * DatabaseContext. AddUnsubscribeEmail and ListOfUnsubscribe both fill the single ResponseModel
 * held in a field and return it as JSON, so properties set by an earlier call on the same instance
 * stay in it. GetUnsubscribeData instead returns the serialized page paired with the count of all
 * matching rows.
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
using static UtilityLayer.Extensions.QueryableExtensions;
using static UtilityLayer.Extensions.SerializeObjectExtensions;

namespace BusinessLayer.UnsubscribeEmail
{
    public class UnsubscribeService : IUnsubscribe
    {
        private readonly DatabaseContext _db;
        /// <summary>
        /// Shared by both JSON-returning methods; each call overwrites only the properties that its
        /// branch sets.
        /// </summary>
        private readonly ResponseModel responseData = new ResponseModel();
        public UnsubscribeService(DatabaseContext db)
        {
            _db = db;
        }

        /// <summary>
        /// To Add Email In Database Using Unsubscribe section
        /// </summary>
        /// <param name="email">to add email</param>
        ///  <param name="unsubscribeReason">why unsubscribte</param>
        /// <returns>Succss or failure message</returns>
        public async Task<string> AddUnsubscribeEmail(string email, string unsubscribeReason)
        {
            // Exact match on the stored email; finding any existing row means no new row is
            // inserted.
            var checKemail = (from u in _db.Unsubscribe where u.Email == email select u).FirstOrDefault();

            if (checKemail == null)
            {
                Unsubscribe unSubModel = new Unsubscribe();
                unSubModel.Email = email;
                unSubModel.Date = DateTime.UtcNow;
                unSubModel.Reason = unsubscribeReason;

                await _db.AddAsync(unSubModel);
                // SaveChangesAsync returns the number of rows written; any nonzero count, such as
                // 1 for this single insert, converts to true.
                bool returndata = Convert.ToBoolean(await _db.SaveChangesAsync());
                if (returndata)
                {
                    responseData.IsSuccess = true;
                    responseData.Data = JsonConvert.SerializeObject(unSubModel);
                    responseData.SuccessMessage = Messages.DataAdded.Replace("@Type", "Unsubscribe Email");
                    responseData.Url = "unsubscribe-success";
                }
                else
                {
                    responseData.IsSuccess = false;
                    responseData.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Unsubscribe Email");
                }
            }
            else
            {
                // An email already on the list still counts as success and leads to the same page;
                // its stored reason and date are left unchanged.
                responseData.IsSuccess = true;
                responseData.SuccessMessage = Messages.AlreadyExists.Replace("@Type", "Email");
                responseData.Url = "unsubscribe-success";
            }
            return JsonConvert.SerializeObject(responseData);
        }

        /// <summary>
        /// Get List Of Unsubscribe 
        /// </summary>
        /// <returns>Unsubscribe Emails</returns>
        public string ListOfUnsubscribe()
        {
            var unSubList = _db.Unsubscribe.ToList();
            if (unSubList != null)
            {
                responseData.IsSuccess = true;
                responseData.Data = JsonConvert.SerializeObject(unSubList);
            }
            else
            {
                responseData.IsSuccess = false;
                responseData.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Unsubscribe Email");
            }
            return JsonConvert.SerializeObject(responseData);
        }

        public async Task<Tuple<string, int>> GetUnsubscribeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            try
            {
                // Sort by unsubscribe date when the caller names no column.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "Date";
                }

                // A blank search becomes empty text, and Contains with empty text matches every
                // email.
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }

                var TotalCount = 0;
                var unsubscribeList = new List<Unsubscribe>();

                var hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // Counted with the same email filter but before paging, so the total covers every
                // matching row, not just the returned page.
                TotalCount = await _db.Unsubscribe
                  .Where(p => p.Email.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Email.ToLower()))
                  .CountAsync();

                // Paging is one-based: PageNumber 3 with PageSize 10 skips 20 rows and takes rows
                // 21 to 30 of the filtered, sorted set. The projection copies only the four listed
                // columns into new Unsubscribe objects.
                unsubscribeList = await _db.Unsubscribe
                      .Where(p => p.Email.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Email.ToLower()))
                      .AsQueryable().OrderBy(OrderBy, OrderDir)
                      .Skip((PageNumber - 1) * PageSize)
                      .Take(PageSize).Select(p => new Unsubscribe
                      {
                          UnsubscribeID = p.UnsubscribeID,
                          Email = p.Email,
                          Reason = p.Reason,
                          Date = p.Date
                      }).ToListAsync();

                return new Tuple<string, int>(unsubscribeList.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
