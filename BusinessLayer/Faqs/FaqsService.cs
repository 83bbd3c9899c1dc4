/*
 * Manages FAQ records: creating one or a batch, soft deleting by clearing IsValid, reading one by
 * id, listing valid rows, paging with search and sort, updating, and filtering by ContentId.
 * Before saving, Add, AddFaqList and Update load every valid Placeholders row, serialize that list
 * to JSON and pass it to ReplacePlaceHoldersFields, which derives FaqHeading and FaqContent from
 * PlaceholderFaqHeading and PlaceholderFaqContent. Most methods return one shared ResponseModel
 * serialized to JSON, with Data carrying the entity as a nested JSON string; GetFaqsData instead
 * returns a page of rows plus a total count. Every catch rethrows unchanged.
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

namespace BusinessLayer.Faqs
{
    public class FaqsService : IFaqs
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// One instance shared by all methods of the service; each call sets its flags and messages
        /// before serializing it.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();

        public FaqsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        public async Task<string> Add(ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId)
        {
            try
            {
                // Only the creation fields are set here; ModifiedBy and ModifiedDate keep whatever
                // the caller sent.
                faqs.CreatedBy = LoginUserId;
                faqs.CreatedDate = DateTime.UtcNow;
                //scrubber content
                var PlaceholderFieldsString = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());

                // The stored heading and content are derived from the Placeholder* fields, so
                // values the caller put directly in FaqHeading or FaqContent are overwritten.
                faqs.FaqHeading = faqs.PlaceholderFaqHeading.ReplacePlaceHoldersFields(PlaceholderFieldsString);
                //replace only placeholders(with figures and text)
                faqs.FaqContent = faqs.PlaceholderFaqContent.ReplacePlaceHoldersFields(PlaceholderFieldsString);

                await _context.AddAsync(faqs);
                // A nonzero count of saved rows converts to true; zero means nothing was written.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(faqs);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Faqs");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Faqs");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> AddFaqList(List<ModelLayer.DatabaseModels.Faqs> faqsList, long LoginUserId)
        {
            try
            {
                // Each item gets the same user id for creator and modifier, and timestamps read
                // separately per property, so they can differ by a few ticks.
                foreach(ModelLayer.DatabaseModels.Faqs faqs in faqsList)
                {
                    faqs.CreatedBy = LoginUserId;
                    faqs.ModifiedBy = LoginUserId;
                    faqs.CreatedDate = DateTime.UtcNow;
                    faqs.ModifiedDate = DateTime.UtcNow;
                    //scrubber content
                    var PlaceholderFieldsString = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());

                    faqs.FaqHeading = faqs.PlaceholderFaqHeading.ReplacePlaceHoldersFields(PlaceholderFieldsString);
                    //replace only placeholders(with figures and text)
                    faqs.FaqContent = faqs.PlaceholderFaqContent.ReplacePlaceHoldersFields(PlaceholderFieldsString);
                }

                // All items are saved in one SaveChangesAsync; an empty list saves 0 rows, which
                // takes the failure branch.
                await _context.AddRangeAsync(faqsList);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(faqsList);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Faqs");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Faqs");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so an already deleted FAQ is found again
                // and marked deleted a second time.
                if (!await _context.Faqs.AnyAsync(p => p.PCRFaqId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Faq");
                }
                else
                {
                    var data = await _context.Faqs.FindAsync(Id);
                    if (data != null)
                    {
                        // Rows are never removed; clearing IsValid hides them from List,
                        // GetFaqsData and GetDataListByReportId.
                        data.IsValid = false;

                        data.ModifiedBy = LoginUserId;
                        data.ModifiedDate = DateTime.UtcNow;
                        _context.Update(data);
                        // Uses the synchronous SaveChanges inside the async method; the returned
                        // row count drives the same true or false branch as elsewhere.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Faq");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Faq");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Faq");
                    }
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
                // AsNoTracking reads without tracking, and IsValid is not checked, so a soft
                // deleted FAQ is still returned here.
                var data = await _context.Faqs.AsNoTracking().Where(p => p.PCRFaqId == Id).FirstOrDefaultAsync();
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
        public async Task<string> List()
        {
            try
            {
                // The existence check and the list query use the same filter, so the failure
                // branch is reached exactly when no valid FAQ exists.
                if (await _context.Faqs.AnyAsync(p => p.IsValid == true))
                {
                    var list = await _context.Faqs.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(list);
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
        public async Task<Tuple<string, int>> GetFaqsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                // An empty sort column falls back to ModifiedDate; with the default OrderDir of
                // desc, the latest edits come first.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                // Empty text gives true, and Contains with an empty string matches every heading;
                // the literal text null gives false, so each heading is compared with itself,
                // which also matches all rows.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // The count uses the same filter as the page query but without Skip and Take, so
                // it is the full number of matching rows for the pager.
                TotalCount = await _context.Faqs.Where(p => p.FaqHeading.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.FaqHeading.ToLower())
                && p.IsValid == true).CountAsync();


                // OrderBy with string arguments resolves to the UtilityLayer.Extensions method;
                // paging skips (PageNumber - 1) * PageSize rows, for example page 3 of size 10
                // skips 20 and takes the next 10.
                return new Tuple<string, int>((await _context.Faqs.Where(p => p.IsValid == true && p.FaqHeading.ToLower().Contains(hasSearchText
                ? SearchText.ToLower() :p.FaqHeading.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir)
                .Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Every scalar value of the incoming FAQ is copied onto the stored row, including its
        /// creation fields, so the caller must send the whole record and not only the changed
        /// fields.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId)
        {
            try
            {
                // As in Delete, existence is checked by key alone, so soft deleted FAQs can still
                // be updated.
                if (await _context.Faqs.AnyAsync(p => p.PCRFaqId == faqs.PCRFaqId))
                {
                    faqs.ModifiedBy = LoginUserId;
                    faqs.ModifiedDate = DateTime.UtcNow;


                    var PlaceholderFieldsString = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());

                    faqs.FaqHeading = faqs.PlaceholderFaqHeading.ReplacePlaceHoldersFields(PlaceholderFieldsString);
                    //replace only placeholders(with figures and text)
                    faqs.FaqContent = faqs.PlaceholderFaqContent.ReplacePlaceHoldersFields(PlaceholderFieldsString);

                    // Detaching the caller's object means the next query returns a tracked
                    // instance loaded from the database, not this object.
                    _context.Entry(faqs).State = EntityState.Detached;
                    var TblData = await _context.Faqs.Where(f => f.PCRFaqId == faqs.PCRFaqId).FirstOrDefaultAsync();

                    TblData.ModifiedBy = LoginUserId;
                    TblData.ModifiedDate = DateTime.UtcNow;

                    // SetValues copies matching property values from faqs onto the tracked row;
                    // the ModifiedBy and ModifiedDate just set on TblData are overwritten by the
                    // equal values set on faqs above.
                    _context.Entry(TblData).CurrentValues.SetValues(faqs);

                    _context.Update(TblData);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Faqs");
                        // The row is read again after saving so Data holds its stored state.
                        ResponseMessage.Data = JsonConvert.SerializeObject(_context.Faqs.Where(p => p.PCRFaqId == faqs.PCRFaqId).FirstOrDefault());
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Faqs");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Faqs");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        public async Task<string> GetDataListByReportId(long Id)
        {
            try
            {
                // This checks for any valid FAQ at all, not one for this Id, so success can carry
                // an empty list when other content has FAQs.
                if (await _context.Faqs.AnyAsync(p => p.IsValid == true))
                {
                    // TypeId is fixed at 3 here, and only valid FAQs whose ContentId equals Id are
                    // returned.
                    var list = await _context.Faqs.Where(p => p.IsValid == true && p.ContentId == Id && p.TypeId == 3).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(list);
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
    }
}
