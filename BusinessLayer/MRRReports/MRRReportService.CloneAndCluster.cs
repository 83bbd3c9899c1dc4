/*
 * Reads MRR report data (a report with its related records, research data types, graphs and FAQs)
 * and writes report clones, cluster assignments and segmentation mappings through the shared
 * _context. Each method sets fields on the ResponseMessage member, which these methods fill in but
 * never create: IsSuccess, then Data or an error text. It returns that envelope serialized as
 * JSON, so Data reaches the caller as a JSON string nested inside JSON. Only CloneCluster uses a
 * database transaction; it spans two saves so a new report, its graphs and its URL mapping are
 * committed together.
 */
using DataLayer;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System.Linq;
using ModelLayer.UtilityModel;
using UtilityLayer.StaticMessages;
using UtilityLayer.Extensions;
using HtmlAgilityPack;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        /// <summary>
        /// Loads one report by ReportId with its category, cluster and language, read without
        /// tracking, then attaches extra lookups before serializing it.
        /// </summary>
        public async Task<string> GetDataById(long Id)
        {
            try
            {
                var data = await _context.MRRReports.Include(p => p.Category).Include(p => p.MRRCluster).Include(p => p.Language).AsNoTracking().Where(p => p.ReportId == Id).FirstOrDefaultAsync();
                if (data != null)
                {
                    // The press release is looked up only when the report links to one; it stays
                    // null if that release is not marked valid.
                    if (data.PRId > 0)
                    {
                        data.PressRelease = _context.PressReleases.AsNoTracking().Where(p => p.PRId == data.PRId && p.IsValid == true).FirstOrDefault();
                    }

                    // Lists the language code of every active, valid report that shares this
                    // report's URL, which shows which translations of the same page exist.
                    data.ReportURLLanguageCodeList = await _context.MRRReports.Include(p => p.Category).Include(p => p.Language).AsNoTracking().Where(p => p.Url == data.Url && p.IsActive == true && p.IsValid == true).Select(p => p.Language.LanguageCode).ToListAsync();


                    var SelectionFieldIds = await _context.ReportResearchDataTypeMapping.Where(p => p.ReportId == data.ReportId && p.IsValid == true).Select(p => p.ResearchDataTypeId).ToListAsync();
                    // Example: mapped type ids 3 and 7 become "3, 7"; no mappings give an empty
                    // string.
                    data.MRRReportDataAvailabilitySelectionFieldIds = SelectionFieldIds.Any() ? string.Join(", ", SelectionFieldIds) : string.Empty;
                    ResponseMessage.IsSuccess = true;
                    // Ignoring reference loops keeps the serializer from throwing when the loaded
                    // navigation objects point back at each other.
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "MRR Reports");
                }
                // The whole envelope is serialized, so the report JSON set in Data ends up as an
                // escaped string inside it.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                // A bare throw rethrows the exception with its original stack trace, so callers
                // see the database error unchanged.
                throw;
            }
        }

        public async Task<string> GetResearchDataTypeForDropDown()
        {
            try
            {
                // Each valid research data type becomes a Value/Text pair suited to a drop-down
                // list.
                var ResearchDataTypeForDropDown = await _context.ResearchDataTypes.AsNoTracking().Where(p => p.IsValid == true).Select(p => new TextValueBindingModel { Value = p.ResearchDataTypeId, Text = p.ResearchDataTypeName }).ToListAsync();
                if (ResearchDataTypeForDropDown != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(ResearchDataTypeForDropDown);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "research Data Types");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }

        }

        public async Task<string> GetGraphsDataById(long Id)
        {
            try
            {
                // An existence check runs first, so a report with no graphs gets DataNotFound
                // instead of an empty list.
                if (await _context.MRRGraphs.AsNoTracking().AnyAsync(p => p.MRRReportId == Id))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.MRRGraphs.Where(p => p.MRRReportId == Id).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "MRRGraphs");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetFaqByDataById(long FaqId)
        {
            try
            {
                // Matches on PCRFaqId and takes the first row found.
                var data = await _context.Faqs.AsNoTracking().Where(p => p.PCRFaqId == FaqId).FirstOrDefaultAsync();
                if (data != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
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

        /// <summary>
        /// Makes a copy of a report in another language: it translates the text fields, copies its
        /// graphs with translated titles, and adds a URL mapping for the copy, all inside one
        /// transaction.
        /// </summary>
        public async Task<string> CloneCluster(long ReportId, long LanguageId, long LoginUserId)
        {
            try
            {
                // The inner query fetches the source report's URL. Example: if report 10 has URL x
                // and a report in LanguageId 2 already has URL x, cloning 10 into language 2 is
                // refused before any write.
                if (_context.MRRReports.Any(p => p.LanguageId == LanguageId && p.Url == _context.MRRReports.Where(r => r.ReportId == ReportId).Select(r => r.Url).FirstOrDefault()))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Report with the language");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }
                // The transaction covers both SaveChanges calls below; disposing it uncommitted at
                // the end of the method rolls the work back.
                using var Transaction = _context.Database.BeginTransaction();
                // Clone starts as the loaded source report; the code clears its key, changes its
                // fields and adds it so that it is saved as a new report.
                ModelLayer.DatabaseModels.MRRReports Clone = await _context.MRRReports.FindAsync(ReportId);
                // The URL and the source's mapping are read here, before Clone's fields are
                // changed; the mapping is matched on URL, source id and the MRRReports type.
                string cloneUrl = Clone?.Url;
                URLMapping urlMapping = await _context.URLMapping.Where(p => p.Url == cloneUrl && p.TypeId == ReportId && p.Type == (int)URLRedirectTypeEnum.MRRReports).FirstOrDefaultAsync();
                Language language = await _context.Languages.Where(p => p.LanguageID == LanguageId).FirstOrDefaultAsync();
                if (Clone != null)
                {
                    Clone.ReportId = 0;
                    Clone.LanguageId = LanguageId;
                    // Short fields are translated as plain text; Description goes through the
                    // CKEditor path in html mode. TableOfContent, AnalysisPreview and Url keep the
                    // source values, which is why the duplicate check above compares URL plus
                    // language.
                    TranslationService _translationService = new TranslationService();
                    Clone.Title = await _translationService.TranslateTextAsync(Clone.Title, language.LanguageCode, "text");
                    Clone.ShortTitle = await _translationService.TranslateTextAsync(Clone.ShortTitle, language.LanguageCode, "text");
                    Clone.ShortDescription = await _translationService.TranslateTextAsync(Clone.ShortDescription, language.LanguageCode, "text");
                    Clone.Description = await _translationService.TranslateCKEditorContentAsync(Clone.Description, language.LanguageCode, "html");
                    Clone.TableOfContent = Clone.TableOfContent;
                    Clone.AnalysisPreview = Clone.AnalysisPreview;
                    Clone.MetaDescription = await _translationService.TranslateTextAsync(Clone.MetaDescription, language.LanguageCode, "text");
                    Clone.MetaTitle = await _translationService.TranslateTextAsync(Clone.MetaTitle, language.LanguageCode, "text");
                    Clone.MetaKeywords = await _translationService.TranslateTextAsync(Clone.MetaKeywords, language.LanguageCode, "text");
                    Clone.Historical = await _translationService.TranslateTextAsync(Clone.Historical, language.LanguageCode, "text");
                    Clone.BreadCrumb = await _translationService.TranslateTextAsync(Clone.BreadCrumb, language.LanguageCode, "text");

                    // The audit fields now name the cloning user and the current UTC time, not the
                    // source's.
                    Clone.CreatedBy = LoginUserId;
                    Clone.ModifiedBy = LoginUserId;
                    Clone.CreatedDate = DateTime.UtcNow;
                    Clone.ModifiedDate = DateTime.UtcNow;
                    _context.Add(Clone);
                    // SaveChanges returns the number of rows written, and Convert.ToBoolean treats
                    // any nonzero count as success. This first save has to come before the graphs
                    // and mapping so that Clone.ReportId holds the new key they refer to.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        if (_context.MRRGraphs.Any(p => p.MRRReportId == ReportId))
                        {
                            // Each source graph becomes a new row linked to the clone. Its title
                            // is translated, and its type, data and axis values are copied
                            // unchanged.
                            List<MRRGraphs> graphs = _context.MRRGraphs.Where(p => p.MRRReportId == ReportId).ToList();
                            foreach (MRRGraphs item in graphs)
                            {
                                MRRGraphs graph = new MRRGraphs();
                                graph.MRRReportId = Clone.ReportId;
                                graph.GraphTitle = await _translationService.TranslateTextAsync(item.GraphTitle, language.LanguageCode, "text");
                                graph.MRRGraphTypeId = item.MRRGraphTypeId;
                                graph.GraphData = item.GraphData;
                                graph.MRRGraphX = item.MRRGraphX;
                                graph.MRRGraphY = item.MRRGraphY;
                                _context.Add(graph);
                            }

                        }
                        // When the source has no mapping, a new object is made. Either way the key
                        // is set to 0 and the object is added for the clone's id and URL.
                        urlMapping ??= new URLMapping();
                        urlMapping.URLMappingId = 0;
                        urlMapping.TypeId = Clone.ReportId;
                        urlMapping.Type = (int)URLRedirectTypeEnum.MRRReports;
                        urlMapping.Url = Clone.Url;
                        _context.Add(urlMapping);
                        // The second save writes the graphs and the mapping. The transaction is
                        // committed only when this count is nonzero.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            Transaction.Commit();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.Data = JsonConvert.SerializeObject(Clone);
                            ResponseMessage.IsRedirect = true;
                            // Sends the caller to the edit page of the new report id.
                            ResponseMessage.Url = $"/mrrreports/Edit/{Clone.ReportId}";
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report");
                        }
                        else
                        {
                            // Rolling back here also undoes the report inserted by the first save.
                            Transaction.Rollback();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report");
                        }

                    }
                    else
                    {
                        Transaction.Rollback();
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report");
                    }
                }
                else
                {
                    // The source report was not found. Nothing has been written yet, but the
                    // transaction is still rolled back before the error is returned.
                    Transaction.Rollback();
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets a report's ClusterId to the value given and stamps who changed it and when.
        /// </summary>
        public async Task<string> MapCluster(long ReportId, long ClusterId, long LoginUserId)
        {
            try
            {
                var model = await _context.MRRReports.FindAsync(ReportId);
                if (model != null)
                {
                    model.ClusterId = ClusterId;
                    model.ModifiedBy = LoginUserId;
                    model.ModifiedDate = DateTime.UtcNow;
                    _context.Update(model);
                    // A zero row count from the save is reported as DataNotUpdated.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(model);
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Cluster");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Cluster");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Cluster");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> AddAndUpdateSegmentationData(long ReportSegmentationDataMappingId, long ReportId, long SegmentationSelectId, string SegmentationType, long LoginUserId)
        {
            try
            {
                // An id that matches a stored mapping updates that row in place; any other id,
                // such as 0, falls to the insert branch below, which ignores the id.
                var model = await _context.NewReportSegmentationDataMapping.FindAsync(ReportSegmentationDataMappingId);
                if (model != null)
                {
                    // Only the segment type, Type and audit fields change on update; the stored
                    // ReportId stays as it was.
                    model.SegmentDataTypeId = SegmentationSelectId;
                    model.Type = SegmentationType;
                    model.ModifiedBy = LoginUserId;
                    model.ModifiedDate = DateTime.UtcNow;
                    _context.Update(model);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(model);
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                }
                else if (model == null)
                {
                    // New mappings take ReportId from the arguments and start with the same user
                    // and UTC time in both the created and modified fields.
                    var newMapping = new ReportSegmentationDataMapping();
                    newMapping.ReportId = ReportId;
                    newMapping.SegmentDataTypeId = SegmentationSelectId;
                    newMapping.Type = SegmentationType;
                    newMapping.CreatedBy = LoginUserId;
                    newMapping.CreatedDate = DateTime.UtcNow;
                    newMapping.ModifiedBy = LoginUserId;
                    newMapping.ModifiedDate = DateTime.UtcNow;
                    _context.Add(newMapping);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(newMapping);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Report Segmentation Data Mapping");
                    }
                }
                // After either branch the shared envelope is serialized and returned.
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
