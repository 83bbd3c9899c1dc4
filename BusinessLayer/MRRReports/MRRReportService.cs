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
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        private readonly UnitOfWork unitOfWork;
        public MRRReportService(DatabaseContext DatabaseContext, UnitOfWork UnitOfWork)
        {
            _context = DatabaseContext;
            unitOfWork = UnitOfWork;
        }

        public async Task<string> Add(ModelLayer.DatabaseModels.MRRReports cybeDorReports, string CategoryIdMapping, long LoginUserId)
        {
            try
            {
                if (await _context.MRRReports.AnyAsync(p => p.Title == cybeDorReports.Title && p.IsValid == true))
                {
                    if (await _context.MRRReports.AnyAsync(p => p.Title == cybeDorReports.Title && p.IsValid == true && p.Status == (int)MRRReportStatusEnum.Draft))
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage= Messages.CustomMessage.Replace("@Type", "Report Already Exists in Draft");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", cybeDorReports.Title);
                    }
                }
                else if (await _context.MRRReports.AnyAsync(p => p.Url == cybeDorReports.Url && p.IsValid == true))
                {
                    if (await _context.MRRReports.AnyAsync(p => p.Url == cybeDorReports.Url && p.IsValid == true && p.Status == (int)MRRReportStatusEnum.Draft))
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.CustomMessage.Replace("@Type", "Report Already Exists in Draft");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", cybeDorReports.Url);
                    }
                    
                }
                else if (await _context.URLMapping.AnyAsync(p => p.Url == cybeDorReports.Url && p.Type == (int)URLRedirectTypeEnum.MRRReports))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", cybeDorReports.Url);
                }
                else
                {
                    if (await _context.MRRCluster.AnyAsync(p => p.IsDefault == true && p.IsActive == true && p.IsValid == true))
                    {
                        cybeDorReports.ClusterId = _context.MRRCluster.Where(p => p.IsDefault == true && p.IsActive == true && p.IsValid == true).FirstOrDefault().ClusterId;
                    }
                    using (var Transaction = await _context.Database.BeginTransactionAsync())
                    {
                        cybeDorReports.CreatedBy = LoginUserId;
                        cybeDorReports.ModifiedBy = LoginUserId;
                        cybeDorReports.CreatedDate = DateTime.UtcNow;
                        var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                        cybeDorReports.Title = cybeDorReports.PlaceholderTitle.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.ShortTitle = cybeDorReports.PlaceholderShortTitle.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.MetaTitle = cybeDorReports.PlaceholderMetaTitle.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.ShortDescription = cybeDorReports.PlaceholderShortDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.MetaKeywords = cybeDorReports.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.MetaDescription = cybeDorReports.PlaceholderMetaDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.Description = cybeDorReports.PlaceholderDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.TableOfContent = cybeDorReports.PlaceholderTableOfContent.ReplacePlaceHoldersFields(Placeholder);
                        await _context.AddAsync(cybeDorReports);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            if (!string.IsNullOrEmpty(cybeDorReports.MRRReportDataAvailabilitySelectionFieldIds))
                            {
                                List<ReportResearchDataTypeMapping> reportResearchDataTypeMappings = new List<ReportResearchDataTypeMapping>();
                                foreach (var item in cybeDorReports.MRRReportDataAvailabilitySelectionFieldIds.Split(","))
                                {
                                    ReportResearchDataTypeMapping reportResearchDataTypeMapping = new ReportResearchDataTypeMapping()
                                    {
                                        ReportId = cybeDorReports.ReportId,
                                        ResearchDataTypeId = Convert.ToInt64(item)
                                    };
                                    reportResearchDataTypeMappings.Add(reportResearchDataTypeMapping);
                                }
                                _context.AddRange(reportResearchDataTypeMappings);
                                await _context.SaveChangesAsync();
                            }
                            ReportPlaceholderLogs reportPlaceholderLogs = new ReportPlaceholderLogs()
                            {
                                ReportId = cybeDorReports.ReportId,
                                UpdateBy = LoginUserId,
                                UpdatedDate = DateTime.UtcNow
                            };
                            _context.Add(reportPlaceholderLogs);
                            URLMapping url = new URLMapping()
                            {
                                TypeId = cybeDorReports.ReportId,
                                Type = (int)URLRedirectTypeEnum.MRRReports,
                                Url = cybeDorReports.Url
                            };
                            _context.Add(url);
                            if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                            {
                                await Transaction.CommitAsync();
                                ResponseMessage.IsSuccess = true;
                                ResponseMessage.IsRedirect = true;
                                ResponseMessage.Data = JsonConvert.SerializeObject(cybeDorReports, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                                ResponseMessage.SuccessMessage =Messages.DataAdded.Replace("@Type", "CYBEDOR Report"); 
                                ResponseMessage.Url = "/mrrreports/managesegment/" + cybeDorReports.ReportId;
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
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> AddGraph(string GraphTitle, long ReportId, int TypeId, string XTitle, string YTitle, string Data, long LoginUserId)
        {
            try
            {
                var result = _context.MRRGraphs.Where(p => p.MRRReportId == ReportId && p.MRRGraphTypeId == TypeId && p.IsValid == true).FirstOrDefault();
                MRRGraphs cybedorGraph;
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
                cybedorGraph = _context.MRRGraphs.Include(r=>r.MRRReports).Where(r=>r.MRRReports.ReportId==ReportId && r.MRRGraphTypeId == TypeId && r.IsValid == true).FirstOrDefault();
                if (result != null && cybedorGraph != null)
                {
                    _context.Entry(cybedorGraph).CurrentValues.SetValues(result);
                    _context.Update(cybedorGraph);
                }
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
        public async Task<string> Update(ModelLayer.DatabaseModels.MRRReports cybeDorReports, string CategoryIdMapping, long LoginUserId)
        {
            var Transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                if (await _context.MRRReports.AnyAsync(p => p.ReportId == cybeDorReports.ReportId))
                {
                    cybeDorReports.ModifiedBy = LoginUserId;
                    cybeDorReports.ModifiedDate = DateTime.UtcNow;
                    cybeDorReports.Category = null;
                    var Placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());
                    if (cybeDorReports.Language.LanguageCode.ToLower() == "en")
                    {
                        cybeDorReports.Title = cybeDorReports.PlaceholderTitle.ReplacePlaceHoldersFields(Placeholder);
                        if (!string.IsNullOrEmpty(cybeDorReports.PlaceholderShortTitle))
                        {
                            cybeDorReports.ShortTitle = cybeDorReports.PlaceholderShortTitle.ReplacePlaceHoldersFields(Placeholder);
                        }
                        cybeDorReports.MetaTitle = cybeDorReports.PlaceholderMetaTitle.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.ShortDescription = cybeDorReports.PlaceholderShortDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.MetaKeywords = cybeDorReports.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.MetaDescription = cybeDorReports.PlaceholderMetaDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.Description = cybeDorReports.PlaceholderDescription.ReplacePlaceHoldersFields(Placeholder);
                        cybeDorReports.TableOfContent = cybeDorReports.PlaceholderTableOfContent.ReplacePlaceHoldersFields(Placeholder);
                    }
                    else
                    {
                        cybeDorReports.Title = cybeDorReports.PlaceholderTitle;
                        if (!string.IsNullOrEmpty(cybeDorReports.PlaceholderShortTitle))
                        {
                            cybeDorReports.ShortTitle = cybeDorReports.PlaceholderShortTitle;
                        }
                        cybeDorReports.MetaTitle = cybeDorReports.PlaceholderMetaTitle;
                        cybeDorReports.ShortDescription = cybeDorReports.PlaceholderShortDescription;
                        cybeDorReports.MetaKeywords = cybeDorReports.PlaceholderMetaKeywords;
                        cybeDorReports.MetaDescription = cybeDorReports.PlaceholderMetaDescription;
                        cybeDorReports.Description = cybeDorReports.PlaceholderDescription;
                        cybeDorReports.TableOfContent = cybeDorReports.PlaceholderTableOfContent;
                    }
                    _context.Entry(cybeDorReports).State = EntityState.Detached; 
                    var data = await _context.MRRReports.FindAsync(cybeDorReports.ReportId);
                    data.ModifiedBy = LoginUserId;
                    data.ModifiedDate = DateTime.UtcNow;
                    _context.Entry(data).CurrentValues.SetValues(cybeDorReports);
                   _context.Update(data);
                    if (cybeDorReports.Language.LanguageCode.ToLower() == "en")
                    {
                     var reportPlaceholderLogs=   _context.ReportPlaceholderLogs.Where(p => p.ReportId == cybeDorReports.ReportId).FirstOrDefault();
                        if(reportPlaceholderLogs!=null)
                        {
                            reportPlaceholderLogs.UpdateBy = LoginUserId;
                            reportPlaceholderLogs.UpdatedDate = DateTime.UtcNow;
                            _context.Update(reportPlaceholderLogs);
                        }
                    }
                    List<ReportResearchDataTypeMapping> get = _context.ReportResearchDataTypeMapping.Where(p => p.ReportId == cybeDorReports.ReportId && p.IsValid == true).ToList();
                    if (get.Count > 0)
                    {
                        _context.RemoveRange(get);
                    }
                    if (!string.IsNullOrEmpty(cybeDorReports.MRRReportDataAvailabilitySelectionFieldIds))
                    {
                        List<ReportResearchDataTypeMapping> reportResearchDataTypeMappings = new List<ReportResearchDataTypeMapping>();
                        foreach (var item in cybeDorReports.MRRReportDataAvailabilitySelectionFieldIds.Split(","))
                        {
                            ReportResearchDataTypeMapping reportResearchDataTypeMapping = new ReportResearchDataTypeMapping()
                            {
                                ReportId = cybeDorReports.ReportId,
                                ResearchDataTypeId = Convert.ToInt64(item)
                            };
                            reportResearchDataTypeMappings.Add(reportResearchDataTypeMapping);
                        }
                        _context.AddRange(reportResearchDataTypeMappings);
                        
                    }
                    var row = _context.URLMapping.Where(p => p.TypeId == cybeDorReports.ReportId && p.Type == (int)URLRedirectTypeEnum.MRRReports).FirstOrDefault();
                    if (row != null)
                    {
                        row.Url = cybeDorReports.Url;
                        row.Type = (int)URLRedirectTypeEnum.MRRReports;
                        row.ModifiedBy = LoginUserId;
                        _context.Update(row);
                    }
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        await Transaction.CommitAsync();
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "CYBEDOR Report");
                        ResponseMessage.Data = JsonConvert.SerializeObject(cybeDorReports, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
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
                    await Transaction.RollbackAsync();
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
            }
            catch (Exception e)
            {
                await Transaction.RollbackAsync();
                throw e;
            }
            finally
            {
                if (Transaction != null)
                {
                    Transaction.Dispose();
                }
            }
            
            return JsonConvert.SerializeObject(ResponseMessage);
        }
    }
}
