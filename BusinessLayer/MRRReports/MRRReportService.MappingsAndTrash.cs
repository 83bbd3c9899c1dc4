/*
 * Links reports to related records and moves reports and their segmentation mappings into and out
 * of a soft-delete trash, all through the Entity Framework context _context. Each async method
 * checks for the row, edits or adds it, and commits with a synchronous SaveChanges. It then
 * records the outcome in the shared ResponseMessage object and returns that object as JSON;
 * MapFileUrlWithPressRelease sets the same object but returns nothing. Deleting a report clears
 * IsValid and removes its URL mapping rows, and RestoreReport refuses to bring a report back while
 * such a row exists. GetAllThrashReport lists the reports whose IsValid is false, one page at a
 * time, with a total count.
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

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// Upserts the segmentation mapping for one report. A valid row with the same ReportId and
        /// SegmentDataTypeId gets its Type replaced; otherwise a new row is created. In both cases
        /// the JSON of the saved row goes into ResponseMessage.Data.
        /// </summary>
        public async Task<string> AddAndUpdateMapSegmentationData(long ReportId, long SegmentationSelectId, string SegmentationType, long LoginUserId)
        {
            try
            {
                // Only rows with IsValid true are matched, so a mapping soft-deleted by
                // SegmentDelete is not revived; a new row is inserted beside it instead.
                var r = await _context.NewReportSegmentationDataMapping.Where(p => p.IsValid == true && p.SegmentDataTypeId == SegmentationSelectId && p.ReportId == ReportId).FirstOrDefaultAsync();
                if (r != null)
                {
                    r.Type = SegmentationType;
                    r.ModifiedBy = LoginUserId;
                    r.ModifiedDate = DateTime.UtcNow;
                    _context.Update(r);
                    // SaveChanges returns the number of rows written, and Convert.ToBoolean turns
                    // any nonzero count into true, so a count of zero reports the not-updated
                    // message.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(r);
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                }
                else if (r == null)
                {
                    // The Modified fields are filled with the creator and the current time as
                    // well, so a new row already shows who last changed it.
                    ReportSegmentationDataMapping model = new ReportSegmentationDataMapping()
                    {
                        ReportId = ReportId,
                        SegmentDataTypeId = SegmentationSelectId,
                        Type = SegmentationType,
                        CreatedBy = LoginUserId,
                        CreatedDate = DateTime.UtcNow,
                        ModifiedBy = LoginUserId,
                        ModifiedDate = DateTime.UtcNow
                    };
                    _context.Add(model);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(model);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Segmentation Data Mapping");
                }
                // ResponseMessage belongs to the class rather than to this call, so the serialized
                // result carries whatever fields this call set.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // Exceptions from the query or from SaveChanges are rethrown unchanged with their
                // stack trace, and no response is built for them.
                throw;
            }
        }
        /// <summary>
        /// Sets the PRId link of one report. The lookup ignores IsValid, so a report in the trash
        /// can be linked too; ResponseMessage.Data is not set here.
        /// </summary>
        public async Task<string> MapReport(long PrId, long ReportId)
        {
            try
            {
                if (await _context.MRRReports.AnyAsync(p => p.ReportId == ReportId))
                {
                    ModelLayer.DatabaseModels.MRRReports s = new ModelLayer.DatabaseModels.MRRReports();
                    // Loads the tracked entity so that the change to PRId is written by the
                    // SaveChanges call below.
                    s = await _context.MRRReports.Where(p => p.ReportId == ReportId).FirstOrDefaultAsync();
                    s.PRId = PrId;

                    _context.Update(s);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {

                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Same flow as MapReport, but it writes ArticleID instead of PRId.
        /// </summary>
        public async Task<string> MapArticle(long ArticleID, long ReportId)
        {
            try
            {
                if (await _context.MRRReports.AnyAsync(p => p.ReportId == ReportId))
                {
                    ModelLayer.DatabaseModels.MRRReports s = new ModelLayer.DatabaseModels.MRRReports();
                    s = await _context.MRRReports.Where(p => p.ReportId == ReportId).FirstOrDefaultAsync();
                    s.ArticleID = ArticleID;

                    _context.Update(s);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {

                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Moves a report to the trash. The report row stays with IsValid false, while its URL
        /// mapping rows are physically removed, and both changes go through one SaveChanges so they
        /// commit together.
        /// </summary>
        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // Existence is tested on ReportId regardless of IsValid, so deleting a report
                // already in the trash repeats the soft delete and removes any URL rows added
                // since.
                if (!await _context.MRRReports.AnyAsync(p => p.ReportId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
                else
                {
                    // FindAsync returns an entity the context already tracks without querying
                    // again; otherwise it loads the row by key.
                    ModelLayer.DatabaseModels.MRRReports delete = await _context.MRRReports.FindAsync(Id);
                    // URL mappings match when TypeId equals the report id and Type equals the
                    // MRRReports value of URLRedirectTypeEnum, so mappings for other kinds of
                    // records with the same id are kept.
                    var URL = await _context.URLMapping.Where(p => p.TypeId == Id && p.Type == (int)URLRedirectTypeEnum.MRRReports).ToListAsync();
                    if (delete != null)
                    {
                        delete.IsValid = false;
                        delete.ModifiedBy = LoginUserId;
                        delete.ModifiedDate = DateTime.UtcNow;
                        _context.Update(delete);
                        _context.RemoveRange(URL);
                        // The count includes the report update plus each removed mapping. For
                        // example, one report and two URLs give 3, and an empty URL list still
                        // gives 1 from the report itself.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "CYBEDOR Reports");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "CYBEDOR Reports");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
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
        /// Soft-deletes one segmentation mapping by its ReportSegmentationDataMappingId. The row
        /// remains with IsValid false, and AddAndUpdateMapSegmentationData no longer finds it.
        /// </summary>
        public async Task<string> SegmentDelete(long Id, long LoginUserId)
        {
            try
            {
                // Unlike the lookup in AddAndUpdateMapSegmentationData, this check ignores
                // IsValid, so deleting an already deleted mapping succeeds again and only
                // refreshes the Modified fields.
                if (!await _context.NewReportSegmentationDataMapping.AnyAsync(p => p.ReportSegmentationDataMappingId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Segmentation Data");
                }
                else
                {
                    ReportSegmentationDataMapping s = await _context.NewReportSegmentationDataMapping.FindAsync(Id);
                    if (s != null)
                    {
                        s.IsValid = false;
                        s.ModifiedBy = LoginUserId;
                        s.ModifiedDate = DateTime.UtcNow;
                        _context.Update(s);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Report Segmentation Data");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Report Segmentation Data");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report Segmentation Data");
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
        /// Takes a report out of the trash by setting IsValid to true. The URL mappings that Delete
        /// removed are not rebuilt.
        /// </summary>
        public async Task<string> RestoreReport(long Id, long LoginUserId)
        {
            try
            {
                if (!await _context.MRRReports.AnyAsync(p => p.ReportId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
                else
                {
                    ModelLayer.DatabaseModels.MRRReports restore = await _context.MRRReports.Where(p => p.ReportId == Id).FirstOrDefaultAsync();
                    // Any URL mapping for this report blocks the restore with an already-exists
                    // message, and nothing is saved. For example, a report that was never deleted
                    // still has its mappings, so restoring it fails this way.
                    var urlExists = await _context.URLMapping.Where(p => p.TypeId == Id && p.Type == (int)URLRedirectTypeEnum.MRRReports).AnyAsync();
                    if (urlExists)
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Report Url");
                    }
                    else if (restore != null)
                    {
                        restore.IsValid = true;
                        restore.ModifiedBy = LoginUserId;
                        restore.ModifiedDate = DateTime.UtcNow;
                        _context.Update(restore);
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "CYBEDOR Reports");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "CYBEDOR Reports");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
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
        /// Stores a file URL in the report's Image column in lower case. The method is synchronous
        /// and returns nothing, so its outcome is left only in ResponseMessage for the caller to
        /// read afterwards.
        /// </summary>
        public void MapFileUrlWithPressRelease(long Id, string FileUrl)
        {
            try
            {
                // Find ignores IsValid, so a trashed report is updated as well.
                var model = _context.MRRReports.Find(Id);
                if (model != null)
                {
                    // ToLower on a null FileUrl throws NullReferenceException, which the catch
                    // below rethrows. ModifiedBy is not touched because no user id is passed in.
                    model.Image = FileUrl.ToLower();
                    model.ModifiedDate = DateTime.UtcNow;
                    _context.Update(model);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "CYBEDOR Reports");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "CYBEDOR Reports");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns one page of trashed reports (IsValid false) as JSON, paired with the number of
        /// all trashed reports that match the search, so a caller can compute the page count.
        /// </summary>
        public async Task<Tuple<string, int>> GetAllThrashReport(long Id, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            try
            {
                // Without a sort column the list is ordered by ModifiedDate, in the direction
                // given by OrderDir, through the OrderBy(string, string) extension.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                List<MRRReportsListData> reports = new List<MRRReportsListData>();
                // The flag is true for an empty SearchText and for any text other than the literal
                // "null". When it is true, a row matches if its lower-cased title or category name
                // contains the lower-cased text, and an empty text is contained in every string.
                // When it is false, each field is compared with itself, so the literal "null" also
                // matches every trashed report.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // The count runs the same filter without paging as a separate query, so TotalCount
                // is the full number of matches. For example, 23 matches with PageSize 10 give 23
                // here and at most 10 rows below.
                TotalCount = await _context.MRRReports.Include(p => p.Registration).Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                                      .Where(p => p.IsValid == false && (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) || p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower()))).CountAsync();

                // Pages are one-based: PageNumber 3 with PageSize 10 skips 20 rows and takes rows
                // 21 to 30. The projection reads only the listed columns and takes the category,
                // cluster and registration names from the related rows.
                reports = await _context.MRRReports.Include(p => p.Registration).Include(p => p.Category).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping)
                                                     .Where(p => p.IsValid == false && (p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) || p.Category.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Category.CategoryName.ToLower())))
                                                     .OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                                                     .Select(p => new MRRReportsListData
                                                     {
                                                         ReportId = p.ReportId,
                                                         Category = p.Category.CategoryName,
                                                         Title = p.Title,
                                                         PublishedDate = p.PublishedDate,
                                                         IsPublished = p.IsPublished,
                                                         ReportType = p.ReportType,
                                                         Status = p.Status,
                                                         CreatedDate = p.CreatedDate,
                                                         ModifiedDate = p.ModifiedDate,
                                                         ClusterId = p.ClusterId,
                                                         ClusterName = p.MRRCluster.ClusterName,
                                                         RegistrationName = p.Registration.Name,
                                                     }).ToListAsync();
                // The list is serialized with the SerializeObjectWithLoopHandling extension, and
                // the count is returned beside it in the tuple rather than inside the JSON.
                return new Tuple<string, int>(reports.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
