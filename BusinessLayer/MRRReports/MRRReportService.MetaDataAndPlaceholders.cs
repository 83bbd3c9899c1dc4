/*
 * Serves MRR report records from the EF Core context: it lists titles or full records for metadata
 * download, rebuilds display fields from their placeholder templates, runs find-and-replace on one
 * report's templates, looks up a report by URL and language code, and lists FAQs for a content id.
 * Every method writes its outcome into the ResponseMessage member (IsSuccess plus Data or a
 * message) and returns that object serialized to JSON, so callers parse a JSON envelope rather
 * than typed results. Placeholder resolution loads the valid Placeholders rows, serializes them to
 * a JSON string and passes that string to ReplacePlaceHoldersFields for each template field. Both
 * write methods treat a nonzero SaveChanges count as success.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Options;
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
        /// Fild data for bulk ulpoad.
        /// </summary>
        /// <param name="LanguageId"></param>
        /// <param name="CategoryId"></param>        
        /// <returns></returns>
        public async Task<string> DataForMetaDataDownload(int LanguageId, int CategoryId, string SelectedClusters)
        {
            try
            {
                // The existence check covers any valid report, not the filtered set, so filters
                // that match nothing still give IsSuccess true with an empty JSON array in Data.
                if (await _context.MRRReports.AnyAsync(p => p.IsValid == true))
                {                    
                    // ReportStatus is fixed here, so the "ReportStatus == 0" alternative in the
                    // queries below only takes effect if this enum value is zero; otherwise only
                    // reports with this status pass.
                    int ReportStatus = (int)Status.Publish;
                    bool includesClusterFilter = false;
                    List<int> clusterList = new List<int>();
                    // A value of "0", null or empty means no cluster filter; anything else must be
                    // a JSON array of ints, e.g. "[3,7]" becomes {3,7}, and a malformed string
                    // makes DeserializeObject throw, which the catch rethrows.
                    if (SelectedClusters != "0" && !string.IsNullOrEmpty(SelectedClusters))
                    {
                        clusterList = JsonConvert.DeserializeObject<List<int>>(SelectedClusters);
                        includesClusterFilter = true;
                    }

                    if (includesClusterFilter)
                    {
                        // LanguageId or CategoryId of 0 switches that condition off; e.g.
                        // LanguageId 2 and CategoryId 0 keep valid reports of that status in
                        // language 2, any category, whose ClusterId is in clusterList. Only titles
                        // are projected.
                        List<string> data = await _context.MRRReports.AsNoTracking().Where(p => p.IsValid == true &&
                       (ReportStatus == 0 || p.Status == ReportStatus)
                        && (LanguageId == 0 ||
                              p.LanguageId == LanguageId)
                        && (CategoryId == 0 ||
                              p.CategoryId == CategoryId) && clusterList.Contains((int)p.ClusterId))
                            .Select(p => p.Title).ToListAsync();

                        // Data holds the titles as a JSON string, so the returned response nests
                        // one JSON document inside another.
                        ResponseMessage.Data = data.SerializeObjectWithLoopHandling();
                    }
                    else
                    {
                        // Same query as the cluster branch without the ClusterId condition.
                        List<string> data = await _context.MRRReports.AsNoTracking().Where(p => p.IsValid == true &&
                       (ReportStatus == 0 || p.Status == ReportStatus)
                        && (LanguageId == 0 ||
                              p.LanguageId == LanguageId)
                        && (CategoryId == 0 ||
                              p.CategoryId == CategoryId))
                            .Select(p => p.Title).ToListAsync();

                        ResponseMessage.Data = data.SerializeObjectWithLoopHandling();
                    }

                    // Success is set whether or not the filtered list is empty.
                    ResponseMessage.IsSuccess = true;
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "MRR Reports");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Fild data for bulk ulpoad.
        /// </summary>
        /// <returns></returns>
        public async Task<string> DataForMetaDataDownload(List<long> SelectedReportId)
        {
            try
            {
                if (await _context.MRRReports.AnyAsync(p => p.IsValid == true))
                {

                    // Full entities are loaded with their category, cluster and the cluster's
                    // license mappings; ids that are missing or not valid are left out without
                    // error, and an empty id list yields an empty array with success.
                    List<ModelLayer.DatabaseModels.MRRReports> data = await _context.MRRReports
                           .Include(p => p.Category)
                           .Include(p => p.MRRCluster)
                           .ThenInclude(p => p.MRRClusterLicenseMapping)
                           .Where(p => p.IsValid == true && SelectedReportId.Contains(p.ReportId)).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    // The loop-handling serializer is used because the included navigations are
                    // serialized along with each report.
                    ResponseMessage.Data = data.SerializeObjectWithLoopHandling();
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "MRR Reports");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update placeholder and theair value in reoport
        /// </summary>
        /// <param name="SelectedReportId"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> FncUpdatePlaceholder(List<long> SelectedReportId, long LoginUserId)
        {
            try
            {
                // The transaction wraps the single SaveChanges below; if an exception leaves the
                // using block before CommitAsync, disposing the uncommitted transaction rolls it
                // back.
                using (IDbContextTransaction Transaction = await _context.Database.BeginTransactionAsync())
                {
                    // Placeholders are read and serialized once and the same string is reused for
                    // every report in the loop.
                    string placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());

                    // Only valid reports whose id is in the list are loaded; unknown ids are
                    // skipped silently.
                    List<ModelLayer.DatabaseModels.MRRReports> mRRReports = await _context.MRRReports.Where(p => p.IsValid == true && SelectedReportId.Contains(p.ReportId)).ToListAsync();
                    foreach (ModelLayer.DatabaseModels.MRRReports item in mRRReports)
                    {
                        // Each of these eight display fields is rebuilt from its Placeholder
                        // template, overwriting whatever the display field held before; BreadCrumb
                        // is not touched here.
                        item.Title = item.PlaceholderTitle.ReplacePlaceHoldersFields(placeholder);
                        item.ShortTitle = item.PlaceholderShortTitle.ReplacePlaceHoldersFields(placeholder);
                        item.MetaTitle = item.PlaceholderMetaTitle.ReplacePlaceHoldersFields(placeholder);
                        item.ShortDescription = item.PlaceholderShortDescription.ReplacePlaceHoldersFields(placeholder);
                        item.MetaKeywords = item.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(placeholder);
                        item.MetaDescription = item.PlaceholderMetaDescription.ReplacePlaceHoldersFields(placeholder);
                        item.Description = item.PlaceholderDescription.ReplacePlaceHoldersFields(placeholder);
                        item.TableOfContent = item.PlaceholderTableOfContent.ReplacePlaceHoldersFields(placeholder);

                        // One synchronous query per report; an existing log row gets the user and
                        // UTC time, and no row is created when none exists.
                        ReportPlaceholderLogs logs = _context.ReportPlaceholderLogs.Where(p => p.ReportId == item.ReportId).FirstOrDefault();
                        if (logs != null)
                        {
                            logs.UpdateBy = LoginUserId;
                            logs.UpdatedDate = System.DateTime.UtcNow;
                            _context.Update(logs);
                        }
                    }

                    // UpdateRange marks every property of every loaded report as modified, so all
                    // columns are written, not only the changed ones.
                    _context.UpdateRange(mRRReports);

                    // SaveChanges returns the number of entries written and Convert.ToBoolean maps
                    // 0 to false and any positive count to true; an empty selection writes
                    // nothing, so it rolls back and reports DataNotUpdated.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        await Transaction.CommitAsync();
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "MRR Report");
                    }
                    else
                    {
                        await Transaction.RollbackAsync();
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "MRR Reports");
                    }


                    return JsonConvert.SerializeObject(ResponseMessage);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// Update placeholder and theair value in reoport
        /// </summary>
        /// <param name="ReportId"></param>
        /// <param name="FindText"></param>
        /// <param name="ReplaceText"></param>
        /// <param name="LoginUserId"></param>
        /// <returns></returns>
        public async Task<string> FindReplaceTextFromReport(long ReportId, string FindText, string ReplaceText, long LoginUserId)
        {
            try
            {
                // The report must be valid; a missing or invalid id goes to the DataNotUpdated
                // response below.
                ModelLayer.DatabaseModels.MRRReports reportItem = await _context.MRRReports.Where(p => p.IsValid == true && p.ReportId == ReportId).FirstOrDefaultAsync();
                // An empty FindText is rejected here because string.Replace throws
                // ArgumentException for an empty search value.
                if (reportItem == null || string.IsNullOrEmpty(FindText))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "MRR Reports");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }

                // Replacement is ordinal and case-sensitive and hits every occurrence; e.g.
                // template "Global Steel Market" with FindText "Global" and ReplaceText "World"
                // becomes "World Steel Market". Each template field must be non-null or Contains
                // throws, and a null ReplaceText removes the found text.
                reportItem.PlaceholderTitle = reportItem.PlaceholderTitle.Contains(FindText) ? reportItem.PlaceholderTitle.Replace(FindText, ReplaceText) : reportItem.PlaceholderTitle;
                reportItem.PlaceholderShortTitle = reportItem.PlaceholderShortTitle.Contains(FindText) ? reportItem.PlaceholderShortTitle.Replace(FindText, ReplaceText) : reportItem.PlaceholderShortTitle;
                reportItem.PlaceholderShortDescription = reportItem.PlaceholderShortDescription.Contains(FindText) ? reportItem.PlaceholderShortDescription.Replace(FindText, ReplaceText) : reportItem.PlaceholderShortDescription;
                reportItem.PlaceholderDescription = reportItem.PlaceholderDescription.Contains(FindText) ? reportItem.PlaceholderDescription.Replace(FindText, ReplaceText) : reportItem.PlaceholderDescription;
                reportItem.PlaceholderTableOfContent = reportItem.PlaceholderTableOfContent.Contains(FindText) ? reportItem.PlaceholderTableOfContent.Replace(FindText, ReplaceText) : reportItem.PlaceholderTableOfContent;
                reportItem.PlaceholderMetaTitle = reportItem.PlaceholderMetaTitle.Contains(FindText) ? reportItem.PlaceholderMetaTitle.Replace(FindText, ReplaceText) : reportItem.PlaceholderMetaTitle;
                reportItem.PlaceholderMetaDescription = reportItem.PlaceholderMetaDescription.Contains(FindText) ? reportItem.PlaceholderMetaDescription.Replace(FindText, ReplaceText) : reportItem.PlaceholderMetaDescription;
                reportItem.PlaceholderMetaKeywords = reportItem.PlaceholderMetaKeywords.Contains(FindText) ? reportItem.PlaceholderMetaKeywords.Replace(FindText, ReplaceText) : reportItem.PlaceholderMetaKeywords;

                reportItem.PlaceholderMetaKeywords = reportItem.PlaceholderMetaKeywords.Contains(FindText) ? reportItem.PlaceholderMetaKeywords.Replace(FindText, ReplaceText) : reportItem.PlaceholderMetaKeywords;
                // BreadCrumb is edited directly; it has no template and is not regenerated below.
                reportItem.BreadCrumb = reportItem.BreadCrumb.Contains(FindText) ? reportItem.BreadCrumb.Replace(FindText, ReplaceText) : reportItem.BreadCrumb;

                // Placeholders are loaded after the template edits so the rebuilt display fields
                // reflect the new template text.
                string placeholder = JsonConvert.SerializeObject(await _context.Placeholders.Where(p => p.IsValid == true).ToListAsync());

                // The display fields are rebuilt from the just-edited templates in the same way as
                // in FncUpdatePlaceholder.
                reportItem.Title = reportItem.PlaceholderTitle.ReplacePlaceHoldersFields(placeholder);
                reportItem.ShortTitle = reportItem.PlaceholderShortTitle.ReplacePlaceHoldersFields(placeholder);
                reportItem.MetaTitle = reportItem.PlaceholderMetaTitle.ReplacePlaceHoldersFields(placeholder);
                reportItem.ShortDescription = reportItem.PlaceholderShortDescription.ReplacePlaceHoldersFields(placeholder);
                reportItem.MetaKeywords = reportItem.PlaceholderMetaKeywords.ReplacePlaceHoldersFields(placeholder);
                reportItem.MetaDescription = reportItem.PlaceholderMetaDescription.ReplacePlaceHoldersFields(placeholder);
                reportItem.Description = reportItem.PlaceholderDescription.ReplacePlaceHoldersFields(placeholder);
                reportItem.TableOfContent = reportItem.PlaceholderTableOfContent.ReplacePlaceHoldersFields(placeholder);

                // Update marks the whole entity modified, so SaveChanges normally reports at least
                // one change for a found report.
                _context.Update(reportItem);

                // Unlike FncUpdatePlaceholder there is no explicit transaction; the single
                // SaveChanges is the only write.
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "MRR Report");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "MRR Reports");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Report By Url and Language
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="LanguageCode"></param>
        /// <returns>data by url and language</returns>
        public async Task<string> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode)
        {
            try
            {
                // The language match is case-insensitive by lowering both sides; a null
                // LanguageCode throws on ToLower and is rethrown.
                Language Language = _context.Languages.Where(p => p.LanguageCode.ToLower().Equals(LanguageCode.ToLower())).FirstOrDefault();
                if (Language != null)
                {
                    // This check ignores language and IsValid, so a URL that exists only in
                    // another language or only as an invalid row passes here and then fails at the
                    // null check with the same Report message.
                    if (await _context.MRRReports.AnyAsync(p => p.Url == Url))
                    {
                        // Read without tracking, with category, language, cluster, its license
                        // mappings and each mapping's License included.
                        ModelLayer.DatabaseModels.MRRReports data =
                           await _context.MRRReports.AsNoTracking()
                           .Include(p => p.Category)
                           .Include(p => p.Language)
                           .Include(p => p.MRRCluster)
                           .ThenInclude(p=>p.MRRClusterLicenseMapping)
                           .ThenInclude(p=>p.License)
                           .Where(p => p.Url == Url && p.LanguageId == Language.LanguageID && p.IsValid == true)
                           .FirstOrDefaultAsync();

                        if (data != null)
                        {
                            // The press release is attached only for a positive PRId, and stays
                            // null when no valid press release has that id.
                            if (data.PRId > 0)
                            {
                                data.PressRelease = _context.PressReleases.AsNoTracking().Where(p => p.PRId == data.PRId && p.IsValid == true).FirstOrDefault();
                            }

                            // Collects the language codes of every active, valid report sharing
                            // this URL, including the current one; e.g. a URL present in "en" and
                            // "de" gives ["en","de"]. The Includes have no effect because the
                            // query ends in a projection.
                            data.ReportURLLanguageCodeList = await _context.MRRReports
                                .Include(p => p.Category)
                                .Include(p => p.Language)
                                .AsNoTracking()
                                .Where(p => p.Url == data.Url && p.IsActive && p.IsValid)
                                .Select(p => p.Language.LanguageCode).ToListAsync();

                            ResponseMessage.IsSuccess = true;
                            // Reference loops are ignored because the included navigations are
                            // serialized together with the report.
                            ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings() { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Report");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Language");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get Faqs List
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<string> MRRFaqsList(long Id)
        {
            try
            {
                // The check covers any valid FAQ, not this Id, so an Id with no FAQs returns
                // success with an empty array.
                if (await _context.Faqs.AnyAsync(p => p.IsValid == true))
                {

                    // Only valid rows for this content id with TypeId 3 are returned.
                    List<ModelLayer.DatabaseModels.Faqs> data = await _context.Faqs.Where(p => p.IsValid == true && p.ContentId == Id && p.TypeId == 3).ToListAsync();

                    ResponseMessage.IsSuccess = true;
                    // Plain serialization is used here, without the loop handling applied to the
                    // report results.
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

    }
}
