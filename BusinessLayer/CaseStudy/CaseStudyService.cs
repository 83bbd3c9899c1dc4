/*
 * Implements case study storage on top of the EF Core DatabaseContext: add, update, soft delete,
 * lookups, a filtered list, paged searches and file URL attachment. Add, Update and Delete keep
 * each case study's Type 3 row in URLMapping in step with its Url, and Add and Update do this
 * inside a transaction. Most methods fill the one ResponseModel held in a field and return it
 * serialized as JSON. Flags and messages set by an earlier call on the same instance stay there
 * until they are overwritten. The paged searches instead return the JSON page with the total match
 * count, and MapFileUrl returns nothing.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.CaseStudy
{
    public class CaseStudyService : ICaseStudy
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Created once per service object and reused by every method. Each call sets IsSuccess and
        /// one message field, and any field a call does not set keeps what an earlier call left
        /// there.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();

        public CaseStudyService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        /// <summary>
        /// Rejects the new case study when a valid case study already has its Title or its Url, or
        /// when any Type 3 URL mapping already uses the Url. The checks run in that order and only
        /// the first hit is reported.
        /// </summary>
        public async Task<string> Add(ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId)
        {
            try
            {
                // Only rows with IsValid true count, so the title of a soft-deleted case study can
                // be used again.
                if (await _context.CaseStudy.AnyAsync(p => p.Title == caseStudy.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", caseStudy.Title);
                }
                else if (await _context.CaseStudy.AnyAsync(p => p.Url == caseStudy.Url && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", caseStudy.Url);
                }
                else if (await _context.URLMapping.AnyAsync(p => p.Url == caseStudy.Url && p.Type == 3))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", caseStudy.Url);
                }
                else
                {
                    // Both inserts share one transaction so a case study is not committed without
                    // its URL mapping. Leaving the using block without Commit, for example when an
                    // exception is thrown, discards the work.
                    using (var Trasaction = _context.Database.BeginTransaction())
                    {
                        caseStudy.CreatedBy = LoginUserId;
                        caseStudy.CreatedDate = DateTime.UtcNow;
                        await _context.AddAsync(caseStudy);
                        // SaveChangesAsync returns the number of rows written, and
                        // Convert.ToBoolean treats any nonzero count as success: 1 becomes true
                        // and 0 becomes false.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {

                            // Built after the first save so that TypeId takes the CaseStudyID the
                            // entity holds once it has been saved.
                            URLMapping uRLMapping = new URLMapping
                            {
                                TypeId = caseStudy.CaseStudyID,
                                Type = 3,//CaseStudy Type is Correct.
                                Url = caseStudy.Url,
                            };
                            _context.Add(uRLMapping);
                            await _context.SaveChangesAsync();
                            Trasaction.Commit();

                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(caseStudy);
                            ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "CaseStudy");
                        }
                        else
                        {
                            Trasaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "CaseStudy");
                        }
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception exception)
            {
                throw exception;
            }


        }

        /// <summary>
        /// Reads without change tracking and does not filter on IsValid, so soft-deleted rows are
        /// returned too. A missing ID gives IsSuccess false with DataNotFound.
        /// </summary>
        public async Task<string> GetDataById(long CaseStudyID)
        {
            try
            {
                ModelLayer.DatabaseModels.CaseStudy caseStudy = await _context.CaseStudy.AsNoTracking().Where(p => (p.CaseStudyID == CaseStudyID)).FirstOrDefaultAsync();
                if (caseStudy != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(caseStudy);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CaseStudy");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Soft-deletes: the case study row stays, with IsValid false and the audit fields set,
        /// while its Type 3 URL mappings are removed outright, all in one SaveChangesAsync.
        /// </summary>
        public async Task<string> Delete(long CaseStudyID, long LoginUserId)
        {
            try
            {
                if (!await _context.CaseStudy.AnyAsync(p => p.CaseStudyID == CaseStudyID))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CaseStudy");
                }
                else
                {
                    // FindAsync can return an instance the context already tracks instead of
                    // querying again.
                    ModelLayer.DatabaseModels.CaseStudy caseStudy = await _context.CaseStudy.FindAsync(CaseStudyID);
                    var uRLMapping = await _context.URLMapping.Where(p => (p.TypeId == CaseStudyID && p.Type == 3)).ToListAsync();//3 for Case Study
                    if (caseStudy != null)
                    {
                        caseStudy.IsValid = false;
                        caseStudy.ModifiedBy = LoginUserId;
                        caseStudy.ModifiedDate = DateTime.UtcNow;
                        _context.Update(caseStudy);
                        _context.RemoveRange(uRLMapping);
                        // At least one written row is needed for success. The case study update
                        // alone counts, so this holds even when no mapping existed.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(caseStudy);
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "CaseStudy");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "CaseStudy");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CaseStudy");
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
        /// Uses the same duplicate rules as Add on valid rows but excludes the case study's own ID,
        /// so saving it with an unchanged Title or Url passes.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId)
        {

            if (await _context.CaseStudy.AnyAsync(p => p.Title == caseStudy.Title && p.CaseStudyID != caseStudy.CaseStudyID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "CaseStudy");
            }
            else if (_context.CaseStudy.Any(p => p.Url == caseStudy.Url && p.CaseStudyID != caseStudy.CaseStudyID && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Case Url");
            }
            else
            {
                try
                {
                    using (var Transaction = await _context.Database.BeginTransactionAsync())
                    {
                        caseStudy.ModifiedBy = LoginUserId;
                        caseStudy.ModifiedDate = DateTime.UtcNow;
                        // Marking the passed instance Detached and then calling Update attaches it
                        // again as Modified. Every column is then written from the incoming
                        // object, not just the changed ones.
                        _context.Entry(caseStudy).State = EntityState.Detached;
                        _context.Update(caseStudy);
                        // The mapping is loaded as a tracked entity and given the new Url and the
                        // audit user. It is saved together with the case study in the single
                        // SaveChangesAsync inside the transaction.
                        URLMapping uRLMapping = _context.URLMapping.Where(p => p.TypeId == caseStudy.CaseStudyID && p.Type == 3).FirstOrDefault();
                        uRLMapping.Url = caseStudy.Url;
                        uRLMapping.Type = 3;
                        uRLMapping.ModifiedBy = LoginUserId;
                        _context.Update(uRLMapping);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            Transaction.Commit();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Case Study");
                            ResponseMessage.Data = JsonConvert.SerializeObject(caseStudy);
                        }
                        else
                        {
                            Transaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Case Study");
                        }
                    }
                }
                catch (Exception exception)
                {
                    throw exception;
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Runs a count query first and fetches only when at least one row is both valid and
        /// active. An empty result gives IsSuccess false with NoDataFound rather than an empty
        /// list.
        /// </summary>
        public async Task<string> List()
        {
            try
            {
                if (await _context.CaseStudy.CountAsync(p => (p.IsValid == true && p.IsActive == true)) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.CaseStudy.Where(p => (p.IsValid == true && p.IsActive == true)).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "CaseStudy");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }


        /// <summary>
        /// Returns one page of valid case studies whose lowercased Title contains the lowercased
        /// search text, serialized with SerializeObjectWithLoopHandling, plus the total match count
        /// before paging. An empty or whitespace search becomes an empty string, which every title
        /// contains, so all valid rows match.
        /// </summary>
        public async Task<Tuple<string, int>> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    // With no order column given, sorting falls back to ModifiedDate in the
                    // requested direction, which defaults to desc.
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                var TotalCount = 0;
                // False only when SearchText is exactly the text "null". In that case the filter
                // compares each Title with itself and matches every valid row, the same as an
                // empty search.
                var hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null" ? true : false;
                // Counted with the same filter as the page query, so the total covers exactly the
                // rows the pages draw from.
                TotalCount = await _context.CaseStudy.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true).CountAsync();
                // PageNumber is 1-based: PageNumber 3 with PageSize 10 skips 20 rows and takes
                // rows 21 to 30. The column name and direction go to the string-based OrderBy from
                // UtilityLayer.Extensions.
                return new Tuple<string, int>((await _context.CaseStudy.Where(p => p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                    .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Stores a lowercased file URL on the case study. It goes into PdfFile when fieldName is
        /// "pdffile" in any letter case, and into CardImage for any other name. It saves
        /// synchronously and reports only by setting the ResponseMessage field, since the method
        /// returns nothing.
        /// </summary>
        public void MapFileUrl(long CaseStudyID, string FileUrl, string fieldName)
        {
            try
            {
                var caseStudy = _context.CaseStudy.Find(CaseStudyID);
                if (caseStudy != null)
                {
                    if (fieldName.ToLower() == "pdffile")
                    {
                        caseStudy.PdfFile = FileUrl.ToLower();
                    }
                    else
                    {
                        caseStudy.CardImage = FileUrl.ToLower();
                    }
                    // Only ModifiedDate is set here; ModifiedBy keeps its earlier value because no
                    // user ID is passed in.
                    caseStudy.ModifiedDate = DateTime.UtcNow;
                    _context.Update(caseStudy);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Case Study");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Case Study");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Case Study");
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Runs the same defaults, filter, count and paging as GetCaseData, so both return the same
        /// results for the same arguments.
        /// </summary>
        public async Task<Tuple<string, int>> GetCaseStudyData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                var TotalCount = 0;
                var hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null" ? true : false;
                TotalCount = await _context.CaseStudy.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true).CountAsync();
                return new Tuple<string, int>((await _context.CaseStudy.Where(p => p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                    .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike GetDataById, this checks that the row exists with a separate query first and then
        /// loads it with change tracking. Soft-deleted rows are returned as well.
        /// </summary>
        public async Task<string> GetCaseStudyDataById(long CaseStudyID)
        {
            try
            {
                if (await _context.CaseStudy.AnyAsync(p => p.CaseStudyID == CaseStudyID))
                {
                    ModelLayer.DatabaseModels.CaseStudy caseStudy = await _context.CaseStudy.Where(p => p.CaseStudyID == CaseStudyID).FirstOrDefaultAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(caseStudy);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CaseStudy");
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
