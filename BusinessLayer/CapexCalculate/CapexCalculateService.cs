/*
 * Serves capex request records and published report lookups to callers as JSON strings. Each
 * method queries the injected DatabaseContext, fills the shared ResponseModel field with a success
 * flag, data and message, and returns that model serialized, except GetCapexData, which returns
 * the raw serialized page with a total count. AddCapex writes a new capex record inside a
 * transaction and reports exceptions through the response instead of throwing. The three report
 * lookups consider only reports in cluster 77 that are valid, active and published.
 */
using DataLayer;
using HtmlAgilityPack;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using ModelLayer.UtilityModel;
using Newtonsoft.Json;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.CapexCalculate
{
    public class CapexCalculateService : ICapexCalculate
    {
        private readonly DatabaseContext _db;
        /// <summary>
        /// One ResponseModel is kept for the life of the service and reused by the methods that
        /// return it; each call sets only some of its fields, so a message set by an earlier call
        /// on the same instance stays in later serialized responses unless overwritten.
        /// </summary>
        private readonly ResponseModel responseData = new ResponseModel();

        public CapexCalculateService(DataLayer.DatabaseContext db)
        {
            _db = db;
        }

        public async Task<string> ListOfCapex()
        {
            var data = await _db.CapexCalculate.ToListAsync();
            if (data != null)
            {
                responseData.IsSuccess = true;
                responseData.Data = JsonConvert.SerializeObject(data);
            }
            else
            {
                responseData.IsSuccess = false;
                responseData.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Capex Data");
            }
            return JsonConvert.SerializeObject(responseData);
        }

        public async Task<Tuple<string, int>> GetCapexData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            try
            {
                // With no sort column given, the page is ordered by CreatedDate; OrderDir is
                // passed on as given.
                if (string.IsNullOrWhiteSpace(OrderBy)) OrderBy = "CreatedDate";

                if (string.IsNullOrWhiteSpace(SearchText))
                    SearchText = string.Empty;
                // For an empty search this still evaluates to true, because the empty string
                // differs from "null", so the filters below search for the empty string, which
                // Contains matches in every email.
                bool hasSearchText = !string.IsNullOrWhiteSpace(SearchText) || SearchText != ("null");
                List<ModelLayer.DatabaseModels.CapexCalculate> data = new List<ModelLayer.DatabaseModels.CapexCalculate>();

                // Counts all matching rows before paging, so the caller can work out how many
                // pages exist.
                var count = await _db.CapexCalculate.Where(p => ((p.Email.ToLower().Contains((hasSearchText ? SearchText.ToLower() : string.Empty)) || p.Email.ToLower().Contains((hasSearchText ? SearchText.ToLower() : string.Empty))))).CountAsync();

                // Skip and Take select one page from a 1-based page number, e.g. PageNumber 3 with
                // PageSize 10 skips 20 rows and returns rows 21 to 30; the projection copies only
                // the listed columns into new entities.
                data = await _db.CapexCalculate.Where(p => ((p.Email.ToLower().Contains((hasSearchText ? SearchText.ToLower() : string.Empty)) || p.Email.ToLower().Contains((hasSearchText ? SearchText.ToLower() : string.Empty)))))
                    .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize)
                    .Select(p => new ModelLayer.DatabaseModels.CapexCalculate()
                    {
                        CapexId = p.CapexId,
                        Email = p.Email,
                        ReportTitle = p.ReportTitle,
                        Location = p.Location,
                        AnnualCapacity = p.AnnualCapacity,
                        Budget = p.Budget,
                        CreatedDate = p.CreatedDate,
                        FullName = p.FullName,
                        Mobile=p.Mobile,
                        Company=p.Company,
                        Timeline=p.Timeline
                    }).ToListAsync();

                // Returns the serialized page together with the unpaged count, not wrapped in the
                // ResponseModel.
                return new Tuple<string, int>(SerializeObjectExtensions.SerializeObjectWithLoopHandling(data), count);
            }
            catch (Exception)
            {
                // Rethrows unchanged, leaving error handling to the caller.
                throw;
            }
        }

        public async Task<string> GetCapexSearchedReports(string searchText)
        {
            // The title match uses SQL LIKE with the search text between % wildcards, so any title
            // containing it matches; results come newest first as Value/Text pairs of report id
            // and title.
            var data = await _db.MRRReports.AsNoTracking().Where(r => EF.Functions.Like(r.Title, string.Format("%{0}%", searchText)) && r.ClusterId.Equals(77) && r.IsValid && r.IsActive && r.Status == (int)ModelLayer.DatabaseModels.Status.Publish)
                .OrderByDescending(r => r.CreatedDate)
                .Select(r => new TextValueBindingModel()
                {
                    Value = r.ReportId,
                    Text = r.Title
                }).ToListAsync();
            // An empty result list is reported as a failure with a not-found message.
            if (data.Count > 0)
            {
                responseData.IsSuccess = true;
                responseData.Data = JsonConvert.SerializeObject(data);
                responseData.SuccessMessage = Messages.DataReceived.Replace("@Type", "Searched Report");
            }
            else
            {
                responseData.IsSuccess = false;
                responseData.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(responseData);
        }


        public async Task<string> GetCapexReportByUrl(string reportUrl)
        {
            // Needs an exact Url match; only the title of the first matching report is returned.
            var data = await _db.MRRReports.AsNoTracking().Where(r => r.Url == reportUrl && r.ClusterId == 77 && r.IsValid == true && r.IsActive == true && r.Status == (int)ModelLayer.DatabaseModels.Status.Publish).Select(r => r.Title).FirstOrDefaultAsync();
            if (!string.IsNullOrEmpty(data))
            {
                responseData.IsSuccess = true;
                responseData.Data = JsonConvert.SerializeObject(data);
                responseData.SuccessMessage = Messages.DataReceived.Replace("@Type", "Report");
            }
            else
            {
                responseData.IsSuccess = false;
                responseData.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(responseData);
        }

        public async Task<string> GetCapexReportCategory(string reportTitle)
        {
            // Both sides are lowercased so the title matches regardless of case; the category name
            // is read through the report's Category navigation.
            var data = await _db.MRRReports.AsNoTracking().Where(r => r.Title.ToLower() == reportTitle.ToLower() && r.ClusterId == 77 && r.IsValid == true && r.IsActive == true && r.Status == (int)ModelLayer.DatabaseModels.Status.Publish).Select(r => r.Category.CategoryName).FirstOrDefaultAsync();
            if (!string.IsNullOrEmpty(data))
            {
                responseData.IsSuccess = true;
                responseData.Data = JsonConvert.SerializeObject(data);
                responseData.SuccessMessage = Messages.DataReceived.Replace("@Type", "Report");
            }
            else
            {
                responseData.IsSuccess = false;
                responseData.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
            }
            return JsonConvert.SerializeObject(responseData);
        }

        public async Task<string> AddCapex(ModelLayer.DatabaseModels.CapexCalculate capexModel)
        {
            try
            {
                // The using block disposes the transaction on every path; EF Core rolls back a
                // transaction that is disposed without being committed.
                using (var transaction = await _db.Database.BeginTransactionAsync())
                {
                    await _db.CapexCalculate.AddAsync(capexModel);
                    // SaveChangesAsync returns the number of rows written; any nonzero count
                    // converts to true and commits, while zero rolls back.
                    if (Convert.ToBoolean(await _db.SaveChangesAsync()))
                    {
                        await transaction.CommitAsync();
                        responseData.IsSuccess = true;
                        responseData.SuccessMessage = Messages.DataAdded.Replace("@Type", "Capex request");
                    }
                    else
                    {
                        await transaction.RollbackAsync();
                        responseData.IsSuccess = false;
                        responseData.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Capex request");
                    }
                    return JsonConvert.SerializeObject(responseData);
                }
            }
            catch (Exception ex)
            {
                // Failures, including database errors, come back as an unsuccessful response
                // carrying the exception message rather than as a thrown exception.
                responseData.IsSuccess = false;
                responseData.ErrorMessage = ex.Message;
                return JsonConvert.SerializeObject(responseData);
            }
        }
    }
}
