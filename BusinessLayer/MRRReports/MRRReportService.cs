/*
 * Creates, updates and attaches graphs to reports, and returns every outcome as the shared
 * ResponseModel serialized to JSON. Add rejects a report whose title or URL clashes with a valid
 * report or an existing report URL mapping. Otherwise, inside one transaction, it stores the
 * report, its research data type mappings, a placeholder log row and a URL mapping. Update
 * replaces the stored report's values, mappings and URL in one transaction. AddGraph inserts or
 * updates the single valid graph for a report and graph type. Each method fills the same
 * ResponseMessage field before serializing it.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;
using Microsoft.EntityFrameworkCore;
using ModelLayer.ResponseModel;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Each method sets flags and messages on this one response object and serializes it as its
        /// return value. Values set by an earlier call on the same instance stay until a later call
        /// overwrites them.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        private readonly UnitOfWork unitOfWork;
        public MRRReportService(DatabaseContext DatabaseContext, UnitOfWork UnitOfWork)
        {
            _context = DatabaseContext;
            unitOfWork = UnitOfWork;
        }

        public async Task<string> Add(ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId)
        {
            try
            {
                // The checks run in a fixed order: title, then URL, then URL mapping, so only the
                // first clash is reported. For example, a title that matches a valid draft report
                // gives "Report Already Exists in Draft", even if the URL also clashes.
                if (await _context.MRRReports.AnyAsync(p => p.Title == mRRReports.Title && p.IsValid == true))
                {
                    // This second query on the same title only picks which message to show. A
                    // matching draft gets the draft message, and any other status gets the generic
                    // already-exists message naming the title.
                    if (await _context.MRRReports.AnyAsync(p => p.Title == mRRReports.Title && p.IsValid == true && p.Status == (int)MRRReportStatusEnum.Draft))
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage= Messages.CustomMessage.Replace("@Type", "Report Already Exists in Draft");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", mRRReports.Title);
                    }
                }
                else if (await _context.MRRReports.AnyAsync(p => p.Url == mRRReports.Url && p.IsValid == true))
                {
                    if (await _context.MRRReports.AnyAsync(p => p.Url == mRRReports.Url && p.IsValid == true && p.Status == (int)MRRReportStatusEnum.Draft))
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.CustomMessage.Replace("@Type", "Report Already Exists in Draft");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", mRRReports.Url);
                    }
                    
                }
                else if (await _context.URLMapping.AnyAsync(p => p.Url == mRRReports.Url && p.Type == (int)URLRedirectTypeEnum.MRRReports))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", mRRReports.Url);
                }
                else
                {
                    // When an active, valid default cluster exists, its id replaces any ClusterId
                    // the caller sent. With none, the incoming ClusterId is kept.
                    if (await _context.MRRCluster.AnyAsync(p => p.IsDefault == true && p.IsActive == true && p.IsValid == true))
                    {
                        mRRReports.ClusterId = _context.MRRCluster.Where(p => p.IsDefault == true && p.IsActive == true && p.IsValid == true).FirstOrDefault().ClusterId;
                    }
                    // The using block disposes the transaction, so any exception or return before
                    // CommitAsync leaves nothing committed.
                    using (var Transaction = await _context.Database.BeginTransactionAsync())
                    {
                        mRRReports.CreatedBy = LoginUserId;
                        mRRReports.ModifiedBy = LoginUserId;
                        mRRReports.CreatedDate = DateTime.UtcNow;
                        // The valid placeholder rows are loaded and serialized once, and that same
                        // JSON is passed to every ReplacePlaceHoldersFields call below.
                        var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                        // The stored display fields are computed from the Placeholder* fields the
                        // caller supplied, so any value the caller sent directly in Title,
                        // ShortTitle and the rest is overwritten.
                        mRRReports.Title = mRRReports.PlaceholderTitle.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.ShortTitle = mRRReports.PlaceholderShortTitle.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.MetaTitle = mRRReports.PlaceholderMetaTitle.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.ShortDescription = mRRReports.PlaceholderShortDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.MetaKeywords = mRRReports.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.MetaDescription = mRRReports.PlaceholderMetaDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.Description = mRRReports.PlaceholderDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.TableOfContent = mRRReports.PlaceholderTableOfContent.ReplacePlaceHoldersFields(Placeholder);
                        await _context.AddAsync(mRRReports);
                        // SaveChangesAsync returns the number of rows written, and
                        // Convert.ToBoolean turns any nonzero count into true. After this save, EF
                        // Core has filled in the generated ReportId, which the rows below
                        // reference.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            if (!string.IsNullOrEmpty(mRRReports.MRRReportDataAvailabilitySelectionFieldIds))
                            {
                                List<ReportResearchDataTypeMapping> reportResearchDataTypeMappings = new List<ReportResearchDataTypeMapping>();
                                // The ids arrive as one comma-separated string. For example, "3,7"
                                // becomes two mapping rows with ResearchDataTypeId 3 and 7. Any
                                // item that is not a whole number, including an empty item from
                                // "3,", makes Convert.ToInt64 throw, and the transaction is not
                                // committed.
                                foreach (var item in mRRReports.MRRReportDataAvailabilitySelectionFieldIds.Split(","))
                                {
                                    ReportResearchDataTypeMapping reportResearchDataTypeMapping = new ReportResearchDataTypeMapping()
                                    {
                                        ReportId = mRRReports.ReportId,
                                        ResearchDataTypeId = Convert.ToInt64(item)
                                    };
                                    reportResearchDataTypeMappings.Add(reportResearchDataTypeMapping);
                                }
                                _context.AddRange(reportResearchDataTypeMappings);
                                // This save runs inside the same transaction, and its row count is
                                // not checked.
                                await _context.SaveChangesAsync();
                            }
                            ReportPlaceholderLogs reportPlaceholderLogs = new ReportPlaceholderLogs()
                            {
                                ReportId = mRRReports.ReportId,
                                UpdateBy = LoginUserId,
                                UpdatedDate = DateTime.UtcNow
                            };
                            _context.Add(reportPlaceholderLogs);
                            URLMapping url = new URLMapping()
                            {
                                TypeId = mRRReports.ReportId,
                                Type = (int)URLRedirectTypeEnum.MRRReports,
                                Url = mRRReports.Url
                            };
                            _context.Add(url);
                            // The second save writes the placeholder log and URL mapping. Rolling
                            // back when it writes nothing also discards the report row and
                            // research type mappings saved earlier in this transaction.
                            if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                            {
                                await Transaction.CommitAsync();
                                ResponseMessage.IsSuccess = true;
                                ResponseMessage.IsRedirect = true;
                                ResponseMessage.Data = JsonConvert.SerializeObject(mRRReports, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                                ResponseMessage.SuccessMessage =Messages.DataAdded.Replace("@Type", "CYBEDOR Report"); 
                                // The redirect path is built from the new key. For example,
                                // ReportId 42 gives "/mrrreports/managesegment/42".
                                ResponseMessage.Url = "/mrrreports/managesegment/" + mRRReports.ReportId;
                                return JsonConvert.SerializeObject(ResponseMessage);
                            }
                            else
                            {
                                await Transaction.RollbackAsync();
                                ResponseMessage.IsSuccess = false;
                                ResponseMessage.IsRedirect = false;
                                ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "CYBEDOR Report");
                                return JsonConvert.SerializeObject(ResponseMessage);
                            }
                        }
                        else
                        {
                            await Transaction.RollbackAsync();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.IsRedirect = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "CYBEDOR Reports");
                            return JsonConvert.SerializeObject(ResponseMessage);
                        }
                    }
                }
                // Only the duplicate branches reach this line, with an error already set on
                // ResponseMessage.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                // Exceptions go back to the caller, and the response object is not filled in.
                throw ex;
            }
        }

        /// <summary>
        /// Keeps at most one valid graph per report and graph type. A matching graph is updated in
        /// place, and otherwise a new row is added. Nothing is written until the single
        /// SaveChangesAsync near the end.
        /// </summary>
        public async Task<string> AddGraph(string GraphTitle, long ReportId, int TypeId, string XTitle, string YTitle, string Data, long LoginUserId)
        {
            try
            {
                // This lookup decides between update and insert. Only rows with IsValid true
                // count, so a matching graph with IsValid false leads to a new row.
                var result = _context.MRRGraphs.Where(p => p.MRRReportId == ReportId && p.MRRGraphTypeId == TypeId && p.IsValid == true).FirstOrDefault();
                MRRGraphs graph;
                if (result != null)
                {
                    result.GraphTitle = GraphTitle;
                    result.MRRReportId = ReportId; ;
                    result.MRRGraphTypeId = TypeId;
                    result.MRRGraphX = XTitle;
                    result.MRRGraphY = YTitle;
                    result.GraphData = Data;
                    result.ModifiedBy = LoginUserId;
                    result.ModifiedDate = DateTime.Now;
                    // Update marks every column of the tracked entity as modified, not only the
                    // ones assigned above.
                    _context.Update(result);
                }
                else
                {
                    MRRGraphs obj = new MRRGraphs
                    {
                        GraphTitle = GraphTitle,
                        MRRReportId = ReportId,
                        MRRGraphTypeId = TypeId,
                        MRRGraphX = XTitle,
                        MRRGraphY = YTitle,
                        GraphData = Data,
                        ModifiedBy= LoginUserId,
                        ModifiedDate = DateTime.Now
                    };
                    await _context.AddAsync(obj);
                }
                // This queries the database through the report navigation, so a graph added above
                // but not yet saved is not returned. That is why the copy below runs only when
                // result was found.
                graph = _context.MRRGraphs.Include(r=>r.MRRReports).Where(r=>r.MRRReports.ReportId==ReportId && r.MRRGraphTypeId == TypeId && r.IsValid == true).FirstOrDefault();
                if (result != null && graph != null)
                {
                    // SetValues copies result's current property values onto graph. The copy makes
                    // graph carry the values just assigned even if the two are different
                    // instances.
                    _context.Entry(graph).CurrentValues.SetValues(result);
                    _context.Update(graph);
                }
                // The success message is chosen from the row count of the one save. Both the
                // insert and update paths report "Graph Data" as added.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Graph Data");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Graph Data");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        /// <summary>
        /// Overwrites an existing report with the caller's object, recomputing its display fields,
        /// research data type mappings and URL mapping. Every write happens in one transaction,
        /// which is rolled back on a missing report, on zero rows saved, or on any exception.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.MRRReports mRRReports, string CategoryIdMapping, long LoginUserId)
        {
            // The transaction starts before the try block so that both the catch and finally
            // blocks can reach it.
            var Transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Only the key is checked here. Unlike Add, title and URL are not compared with
                // other reports.
                if (await _context.MRRReports.AnyAsync(p => p.ReportId == mRRReports.ReportId))
                {
                    mRRReports.ModifiedBy = LoginUserId;
                    mRRReports.ModifiedDate = DateTime.UtcNow;
                    // Clearing the Category navigation means the context does not also track and
                    // write the caller's category object.
                    mRRReports.Category = null;
                    var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                    // Language and LanguageCode must be non-null. Otherwise the
                    // NullReferenceException is caught, the transaction is rolled back, and the
                    // exception is rethrown.
                    if (mRRReports.Language.LanguageCode.ToLower() == "en")
                    {
                        mRRReports.Title = mRRReports.PlaceholderTitle.ReplacePlaceHoldersFields(Placeholder);
                        // ShortTitle is overwritten only when a placeholder short title is given.
                        // With an empty one, the incoming ShortTitle is kept as sent.
                        if (!string.IsNullOrEmpty(mRRReports.PlaceholderShortTitle))
                        {
                            mRRReports.ShortTitle = mRRReports.PlaceholderShortTitle.ReplacePlaceHoldersFields(Placeholder);
                        }
                        mRRReports.MetaTitle = mRRReports.PlaceholderMetaTitle.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.ShortDescription = mRRReports.PlaceholderShortDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.MetaKeywords = mRRReports.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.MetaDescription = mRRReports.PlaceholderMetaDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.Description = mRRReports.PlaceholderDescription.ReplacePlaceHoldersFields(Placeholder);
                        mRRReports.TableOfContent = mRRReports.PlaceholderTableOfContent.ReplacePlaceHoldersFields(Placeholder);
                    }
                    else
                    {
                        // For any language other than "en" (compared case-insensitively), the
                        // placeholder text is stored as is, without placeholder replacement.
                        mRRReports.Title = mRRReports.PlaceholderTitle;
                        if (!string.IsNullOrEmpty(mRRReports.PlaceholderShortTitle))
                        {
                            mRRReports.ShortTitle = mRRReports.PlaceholderShortTitle;
                        }
                        mRRReports.MetaTitle = mRRReports.PlaceholderMetaTitle;
                        mRRReports.ShortDescription = mRRReports.PlaceholderShortDescription;
                        mRRReports.MetaKeywords = mRRReports.PlaceholderMetaKeywords;
                        mRRReports.MetaDescription = mRRReports.PlaceholderMetaDescription;
                        mRRReports.Description = mRRReports.PlaceholderDescription;
                        mRRReports.TableOfContent = mRRReports.PlaceholderTableOfContent;
                    }
                    // Detaching the incoming object before FindAsync means the context tracks only
                    // one instance with this ReportId, the one loaded from the store.
                    _context.Entry(mRRReports).State = EntityState.Detached; 
                    var data = await _context.MRRReports.FindAsync(mRRReports.ReportId);
                    data.ModifiedBy = LoginUserId;
                    data.ModifiedDate = DateTime.UtcNow;
                    // SetValues copies only scalar properties from the caller's object onto the
                    // loaded entity. It overwrites the ModifiedBy and ModifiedDate set two lines
                    // earlier with the values stamped on mRRReports, which are the same user and a
                    // near-identical time.
                    _context.Entry(data).CurrentValues.SetValues(mRRReports);
                   _context.Update(data);
                    // The placeholder log is stamped only for English reports, the only ones whose
                    // fields were run through placeholder replacement. If no log row exists, none
                    // is created here.
                    if (mRRReports.Language.LanguageCode.ToLower() == "en")
                    {
                     var reportPlaceholderLogs=   _context.ReportPlaceholderLogs.Where(p => p.ReportId == mRRReports.ReportId).FirstOrDefault();
                        if(reportPlaceholderLogs!=null)
                        {
                            reportPlaceholderLogs.UpdateBy = LoginUserId;
                            reportPlaceholderLogs.UpdatedDate = DateTime.UtcNow;
                            _context.Update(reportPlaceholderLogs);
                        }
                    }
                    // Replacing the set works as remove-then-add. All valid mappings are deleted
                    // and rebuilt from the id string, so an empty string leaves the report with no
                    // valid mappings.
                    List<ReportResearchDataTypeMapping> existingMappings = _context.ReportResearchDataTypeMapping.Where(p => p.ReportId == mRRReports.ReportId && p.IsValid == true).ToList();
                    if (existingMappings.Count > 0)
                    {
                        _context.RemoveRange(existingMappings);
                    }
                    if (!string.IsNullOrEmpty(mRRReports.MRRReportDataAvailabilitySelectionFieldIds))
                    {
                        List<ReportResearchDataTypeMapping> reportResearchDataTypeMappings = new List<ReportResearchDataTypeMapping>();
                        // This parses the ids like Add does. For example, "3,7" gives ids 3 and 7,
                        // and a non-numeric item throws, which sends control to the catch block
                        // and rollback.
                        foreach (var item in mRRReports.MRRReportDataAvailabilitySelectionFieldIds.Split(","))
                        {
                            ReportResearchDataTypeMapping reportResearchDataTypeMapping = new ReportResearchDataTypeMapping()
                            {
                                ReportId = mRRReports.ReportId,
                                ResearchDataTypeId = Convert.ToInt64(item)
                            };
                            reportResearchDataTypeMappings.Add(reportResearchDataTypeMapping);
                        }
                        _context.AddRange(reportResearchDataTypeMappings);
                        
                    }
                    // Only an existing mapping row is updated. A report without one gets no URL
                    // mapping here, and the new URL is not checked against other mappings.
                    var row = _context.URLMapping.Where(p => p.TypeId == mRRReports.ReportId && p.Type == (int)URLRedirectTypeEnum.MRRReports).FirstOrDefault();
                    if (row != null)
                    {
                        row.Url = mRRReports.Url;
                        row.Type = (int)URLRedirectTypeEnum.MRRReports;
                        row.ModifiedBy = LoginUserId;
                        _context.Update(row);
                    }
                    // This one synchronous save writes the report, log, mapping changes and URL
                    // row together. A count of zero rolls back the transaction.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        await Transaction.CommitAsync();
                        ResponseMessage.IsSuccess = true;
                        // On success, the response uses the same "added" message text as Add,
                        // while failure uses the not-updated message.
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "CYBEDOR Report");
                        ResponseMessage.Data = JsonConvert.SerializeObject(mRRReports, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                    }
                    else
                    {
                        await Transaction.RollbackAsync();
                        ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "CYBEDOR Reports");
                    }
                }
                else
                {
                    // A missing ReportId ends with a not-found message and nothing written.
                    await Transaction.RollbackAsync();
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
            }
            catch (Exception e)
            {
                // The transaction is rolled back before the exception is rethrown, so no partial
                // writes from this call remain.
                await Transaction.RollbackAsync();
                throw e;
            }
            finally
            {
                if (Transaction != null)
                {
                    // Disposal runs on every path, including after commit or rollback, and frees
                    // the transaction whether or not an exception was thrown.
                    Transaction.Dispose();
                }
            }
            
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
