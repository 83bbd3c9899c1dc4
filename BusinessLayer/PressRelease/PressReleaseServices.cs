/*
 * Manages press release records through Entity Framework Core: creating, updating, cloning into
 * another language, soft-deleting and querying them with paging, search and category filters.
 * Writes keep three tables in step: the release row, its category mapping rows parsed from a
 * comma-separated id string, and a URL mapping row keyed by the release id and the press release
 * type. Add, Update and the clone run inside an explicit database transaction and save the release
 * first, so its generated PRId can be used by the dependent rows. Each method returning a plain
 * string fills one shared ResponseModel field and returns it serialized as JSON, while the paged
 * queries return a JSON list together with a total count.
 */
#region Using NameSpaces

using DataLayer;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using HtmlAgilityPack;
using UtilityLayer.StaticMessages;

#endregion

namespace BusinessLayer.PressRelease
{
    /// <summary>
    /// Implements IPressRelease over a single DatabaseContext. All methods work through that one
    /// context, so entities loaded or added by one call stay tracked for later calls on the same
    /// instance.
    /// </summary>
    public class PressReleaseServices : IPressRelease
    {
        /// <summary>
        /// The only data access path for every method; it is handed in by the constructor and never
        /// replaced.
        /// </summary>
        private readonly DatabaseContext _context;
       
        #region Assignments and Properties

        /// <summary>
        /// One response object for the whole service instance: each method sets IsSuccess plus a
        /// success or error message, optionally Data, and serializes it. Nothing resets it between
        /// calls, so a field that one call sets and a later call does not overwrite stays in the
        /// later JSON.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        #endregion
        /// <summary>
        /// Receives the context from the caller, usually dependency injection; the service takes no
        /// other state.
        /// </summary>
        public PressReleaseServices(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
          
        }

        #region Create Press Release
        /// <summary>
        /// Creates a release with its category mappings and URL mapping after three duplicate
        /// checks. CategoryIdMapping is a comma-separated list of category ids such as "3,7,9". On
        /// success the saved release, now carrying its generated PRId, is returned inside Data.
        /// </summary>
        public async Task<string> Add(ModelLayer.DatabaseModels.PressRelease pressRelease, string CategoryIdMapping, long LoginUserId)
        {
            try
            {
                #region Check Duplicate data
                // Titles are unique only among valid rows: a soft-deleted release, which Delete
                // marks with IsValid false, does not block reuse of its title.
                if (await _context.PressReleases.AnyAsync(p => p.Title == pressRelease.Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", pressRelease.Title);

                }
                else if (await _context.PressReleases.AnyAsync(p => p.Url == pressRelease.Url && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", pressRelease.Url);

                }
                else if (await _context.URLMapping.AnyAsync(p => p.Url == pressRelease.Url && p.Type == (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", pressRelease.Url);
                }
                else
                {
                    #endregion
                    #region Transaction
                    // Disposing this transaction without a commit rolls it back. That covers the
                    // early exits below and any exception, such as a non-numeric category id.
                    using var Transaction = await _context.Database.BeginTransactionAsync();
                    pressRelease.CreatedBy = LoginUserId;
                    pressRelease.CreatedDate = DateTime.UtcNow;
                    // The release is saved on its own first because PRId is generated by the
                    // database and the mapping rows below need it.
                    await _context.AddAsync(pressRelease);

                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        List<PressReleaseCategoryMapping> categoryTagsMappingList = new List<PressReleaseCategoryMapping>();
                        // Empty entries are dropped, so "3,,7," yields the ids 3 and 7, and a null
                        // string yields no mappings. Any other non-numeric entry makes
                        // Convert.ToInt64 throw, and nothing is committed.
                        foreach (string categoryId in (CategoryIdMapping ?? "").Split(",", StringSplitOptions.RemoveEmptyEntries))
                        {
                            PressReleaseCategoryMapping categoryMapping = new PressReleaseCategoryMapping()
                            {
                                PressReleaseId = pressRelease.PRId,
                                CategoryId = Convert.ToInt64(categoryId),

                            };
                            categoryTagsMappingList.Add(categoryMapping);
                        }
                        // Clears any mapping rows already stored under the new PRId before the
                        // fresh list is added, so the stored set matches CategoryIdMapping
                        // exactly.
                        var eList = await _context.PressReleaseCategoryMapping.Where(p => p.PressReleaseId == pressRelease.PRId).ToListAsync();
                        _context.RemoveRange(eList);

                        #region Save Records
                        await _context.AddRangeAsync(categoryTagsMappingList);

                        // With no category ids, SaveChanges can return 0 because nothing changed.
                        // The second condition lets that case continue to the URL mapping instead
                        // of being reported as a failure.
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()) || !categoryTagsMappingList.Any())
                        {
                            // Registers the URL against this release, which is the record the
                            // third duplicate check and Delete look for.
                            URLMapping uRLMapping = new URLMapping()
                            {
                                TypeId = pressRelease.PRId,
                                Type = (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease,
                                Url = pressRelease.Url
                            };
                            _context.Add(uRLMapping);
                            // The result of this save is not checked; the commit follows
                            // regardless.
                            await _context.SaveChangesAsync();
                            await Transaction.CommitAsync();

                            ResponseMessage.IsSuccess = true;

                            // ReferenceLoopHandling.Ignore stops serialization from recursing
                            // through navigation properties that point back at the release.
                            ResponseMessage.Data = JsonConvert.SerializeObject(pressRelease, new JsonSerializerSettings
                            {
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                            });


                            ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "PressRelease");
                        }
                        else
                        {
                            // Undoes the release row saved earlier in this transaction, so a
                            // failed mapping save leaves no orphan release.
                            await Transaction.RollbackAsync();
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "PressRelease");
                        }
                        #endregion
                    }
                    else
                    {
                        await Transaction.RollbackAsync();
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Press Release");
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion
        #region Update Press Release
        /// <summary>
        /// Overwrites an existing release with the caller's values, then replaces its category
        /// mappings and upserts its URL mapping in one transaction. When CategoryIdMapping is null
        /// or empty, only the release row changes and the mappings and URL mapping are left as
        /// stored.
        /// </summary>
        public async Task<string> Update(ModelLayer.DatabaseModels.PressRelease pressRelease,  string CategoryIdMapping, long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so a soft-deleted release can still be
                // updated.
                if (await _context.PressReleases.AnyAsync(p => p.PRId == pressRelease.PRId))
                {
                    using var Transaction = await _context.Database.BeginTransactionAsync();
                    pressRelease.ModifiedBy = LoginUserId;
                    pressRelease.ModifiedDate = System.DateTime.UtcNow;
                    // Detaching the incoming object lets FindAsync return a separate tracked copy
                    // from the context without a key conflict on PRId.
                    _context.Entry(pressRelease).State = EntityState.Detached;
                    ModelLayer.DatabaseModels.PressRelease existingPressRelease = await _context.PressReleases.FindAsync(pressRelease.PRId);
                    existingPressRelease.ModifiedBy = LoginUserId;
                    existingPressRelease.ModifiedDate = System.DateTime.UtcNow;
                    // SetValues copies every mapped scalar property from the incoming object onto
                    // the tracked row. Creation fields and IsValid therefore take whatever the
                    // caller sent, and ModifiedBy and ModifiedDate come from the values set on
                    // pressRelease above.
                    _context.Entry(existingPressRelease).CurrentValues.SetValues(pressRelease);
                    _context.Update(existingPressRelease);
                    // A zero row count rolls back the transaction. Nothing has been written yet at
                    // that point, so the row is left as it was.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        
                        if (CategoryIdMapping is null || CategoryIdMapping == "")
                        {
                            await Transaction.CommitAsync();
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "PressRelease");
                            ResponseMessage.Data = JsonConvert.SerializeObject(pressRelease, new JsonSerializerSettings
                            {
                                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                            });
                        }
                        else
                        {
                            List<PressReleaseCategoryMapping> categoryTagsMappingList = new List<PressReleaseCategoryMapping>();
                            // Empty entries are kept here, so the string must be ids separated by
                            // single commas. "3,,7" yields an empty entry, Convert.ToInt64 throws
                            // FormatException, and the uncommitted transaction rolls back on
                            // disposal.
                            foreach (string categoryId in CategoryIdMapping.Split(",", StringSplitOptions.None))
                            {
                                PressReleaseCategoryMapping categoryMapping = new PressReleaseCategoryMapping()
                                {
                                    PressReleaseId = pressRelease.PRId,
                                    CategoryId = Convert.ToInt64(categoryId),

                                };
                                categoryTagsMappingList.Add(categoryMapping);
                            }

                            // The stored mapping set is replaced wholesale: every existing row for
                            // this release is removed and the parsed list is added in the same
                            // save.
                            var matchingTags = await _context.PressReleaseCategoryMapping.Where(p => p.PressReleaseId == pressRelease.PRId).ToListAsync();
                            _context.RemoveRange(matchingTags);
                            await _context.AddRangeAsync(categoryTagsMappingList);
                            // Looks up the URL mapping by release id and type, not by URL, so a
                            // changed Url updates the existing row instead of adding a second one.
                            var URL = _context.URLMapping.Where(p => p.TypeId == pressRelease.PRId && p.Type == (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease).FirstOrDefault();
                            if (URL == null)
                            {
                                URLMapping uRLMapping = new URLMapping()
                                {
                                    Url = pressRelease.Url,
                                    TypeId = pressRelease.PRId,
                                    Type = (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease
                                };
                                _context.Add(uRLMapping);
                            }
                            else
                            {                                
                                URL.Url = pressRelease.Url;
                                URL.TypeId = pressRelease.PRId;
                                URL.Type = (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease;
                                URL.ModifiedBy = LoginUserId;
                                _context.Update(URL);
                            }
                            #region Save Records
                            // This single save covers the mapping removals and additions and the
                            // URL mapping change. If it reports zero rows, the rollback also
                            // undoes the release update saved earlier in this transaction.
                            if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                            {
                                await Transaction.CommitAsync();
                                ResponseMessage.IsSuccess = true;
                                ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "PressRelease");
                                ResponseMessage.Data = JsonConvert.SerializeObject(pressRelease, new JsonSerializerSettings
                                {
                                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                });
                            }
                            else
                            {
                                await Transaction.RollbackAsync();
                                ResponseMessage.IsSuccess = false;
                                ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "PressRelease");
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        await Transaction.RollbackAsync();
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "PressRelease");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                }

            }
            catch (Exception)
            {
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion
        #region Press Release List
        /// <summary>
        /// Returns every valid release, in whatever order the database yields, with no paging.
        /// </summary>
        public async Task<string> List()
        {
            try
            {
                // An empty set becomes an error response rather than a success with an empty list.
                // This check and the fetch below are separate database queries.
                if (await _context.PressReleases.AnyAsync(p => p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = true;
                    List<ModelLayer.DatabaseModels.PressRelease> data = await _context.PressReleases.Where(p => p.IsValid == true).ToListAsync();
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Press Release");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Copies a release into another language. Text fields go through TranslationService, while
        /// the Url, image, flags and category mappings are carried over unchanged. Siblings share
        /// one Url and differ by LanguageId, which is how GetURLMappingByUrlAndLanguage and the
        /// language code lists find them. On success the response asks the caller to redirect to
        /// the clone's edit page.
        /// </summary>
        public async Task<string> ClonePressReleaseByLanguage(long PRId, long LanguageId, long LoginUserId)
        {
            try
            {
                // Rejects the clone if any release, valid or not, already has the source's Url in
                // the target language. The source's Url is looked up inside this same query.
                if(_context.PressReleases.Any(p=>p.Url == _context.PressReleases.Where(o => o.PRId == PRId).Select(o => o.Url).FirstOrDefault() && p.LanguageId== LanguageId))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Press Release with the language");
                }
                else
                {

                
                // Both early returns below leave this transaction uncommitted, so it is rolled
                // back when disposed; no rows have been written by then.
                using var Transaction = _context.Database.BeginTransaction();

                var originalPressRelease = await _context.PressReleases.FindAsync(PRId);
                if (originalPressRelease == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Press Release");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }

                var originalCategoryMappings = await _context.PressReleaseCategoryMapping
                    .Where(p => p.PressReleaseId == originalPressRelease.PRId)
                    .ToListAsync();

                // Only a URL mapping that matches both the source's id and its current Url counts.
                // If none exists, the clone gets no URL mapping either.
                var urlMapping = await _context.URLMapping.Where(p=>p.Url == originalPressRelease.Url && p.TypeId==PRId && p.Type==(int)ModelLayer.DatabaseModels.Enum.Type.PressRelease).FirstOrDefaultAsync();
                var language = await _context.Languages.Where(p => p.LanguageID == LanguageId).FirstOrDefaultAsync();

                if (language == null)
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Language");
                    return JsonConvert.SerializeObject(ResponseMessage);
                }

                // Each field makes its own TranslationService call, one after another. The
                // description is sent as "html" through the CKEditor-specific method, so its
                // markup is treated differently from the plain "text" fields.
                var clonedPressRelease = new ModelLayer.DatabaseModels.PressRelease()
                {
                    Title = await new TranslationService().TranslateTextAsync(originalPressRelease.Title, language.LanguageCode, "text"),
                    ShortDescription = await new TranslationService().TranslateTextAsync(originalPressRelease.ShortDescription, language.LanguageCode, "text"),
                    Description = await new TranslationService().TranslateCKEditorContentAsync(originalPressRelease.Description, language.LanguageCode, "html"),
                    Url = originalPressRelease.Url,
                    MetaDescription = await new TranslationService().TranslateTextAsync(originalPressRelease.MetaDescription, language.LanguageCode, "text"),
                    MetaTitle = await new TranslationService().TranslateTextAsync(originalPressRelease.MetaTitle, language.LanguageCode, "text"),
                    MetaKeywords = await new TranslationService().TranslateTextAsync(originalPressRelease.MetaKeywords, language.LanguageCode, "text"),
                    BreadCrumb = await new TranslationService().TranslateTextAsync(originalPressRelease.BreadCrumb, language.LanguageCode, "text"),

                    Image = originalPressRelease.Image,
                    status = originalPressRelease.status,
                    LanguageId = LanguageId,

                    CreatedBy = LoginUserId,
                    ModifiedBy = LoginUserId,
                    CreatedDate = DateTime.UtcNow,
                    ModifiedDate = DateTime.UtcNow,
                    IsFollow = originalPressRelease.IsFollow,
                    IsIndex = originalPressRelease.IsIndex,
                    MetaTags = originalPressRelease.MetaTags,
                    CanonicalUrl = originalPressRelease.CanonicalUrl,
                    IsActive = originalPressRelease.IsActive,
                    IsValid = originalPressRelease.IsValid,
                };

                #region Save Records

                _context.PressReleases.Add(clonedPressRelease);
                // Saved before the mappings so the clone's generated PRId is available to them.
                await _context.SaveChangesAsync();

                // Copies the source's category ids under the clone's id. A source with no mappings
                // gives an empty list, and that save writes nothing.
                var clonedCategoryMappings = originalCategoryMappings.Select(mapping =>
                    new PressReleaseCategoryMapping()
                    {
                        PressReleaseId = clonedPressRelease.PRId,
                        CategoryId = mapping.CategoryId,
                    }).ToList();

                _context.PressReleaseCategoryMapping.AddRange(clonedCategoryMappings);
                await _context.SaveChangesAsync();

                if (urlMapping != null)
                {
                     // The new row repeats the shared Url with the clone's PRId as TypeId. Each
                     // language version therefore has its own URL mapping under the same Url.
                     var uRLMapping = new URLMapping()
                     {
                         Url = clonedPressRelease.Url,
                         TypeId = clonedPressRelease.PRId,
                         Type = (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease
                     };
                     _context.URLMapping.Add(uRLMapping);
                     await _context.SaveChangesAsync();
                }

                Transaction.Commit();

                ResponseMessage.IsSuccess = true;
                ResponseMessage.IsRedirect = true;
                ResponseMessage.Url = "/PressReleaseBackend/Edit/" + clonedPressRelease.PRId.ToString();
                // Reports success with the DataUpdated message and no Data; the caller gets the
                // clone's id only through the redirect Url.
                ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Press Release");
                #endregion
               
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #region GetURLMappingByUrl

        /// <summary>
        /// Resolves a public page request: finds the valid release with the given Url in the
        /// language whose code matches case-insensitively, then attaches one report and the list of
        /// languages the same Url exists in. For example, Url "launch" with code "FR" matches a
        /// language stored as "fr".
        /// </summary>
        public async Task<string> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode)
        {
            try
            {
                // Runs synchronously. A null LanguageCode makes ToLower throw before the query is
                // built.
                var Language = _context.Languages.Where(p => p.LanguageCode.ToLower().Equals(LanguageCode.ToLower())).FirstOrDefault();
                if (Language != null)
                {
                    // AsNoTracking gives a detached object, so the properties assigned below are
                    // never saved back.
                    var data = await _context.PressReleases.Include(p => p.Language).AsNoTracking().Where(p => p.Url == Url && p.LanguageId == Language.LanguageID && p.IsValid == true).FirstOrDefaultAsync();

                    if (data != null)
                    {
                        // Takes the first active, valid report tied to this release, loading its
                        // cluster, that cluster's license mappings and their licenses. It stays
                        // null when there is none.
                        data.MRRReports = await _context.MRRReports.Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).ThenInclude(p => p.License).Where(p => p.IsActive && p.IsValid && p.PRId == data.PRId).FirstOrDefaultAsync();
                        
                        // Lists the language codes of all active, valid releases sharing this Url,
                        // including this one. The page can offer these as alternate languages.
                        data.PressReleaseURLLanguageCodeList = await _context.PressReleases.Where(p => p.IsActive && p.IsValid && p.Url == data.Url).Select(p => p.Language.LanguageCode).ToListAsync();
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings
                        {
                            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                        });
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Press Release");
                    }
                }
                else
                {
                    // An unknown language gives the same Press Release not-found message as an
                    // unknown Url.
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Press Release");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region Load Data
        /// <summary>
        /// Returns one page of valid releases plus the total count matching the same filter, for a
        /// back-office table. A languageId of 0 means all languages. PageNumber is 1-based: page 3
        /// with size 10 skips 20 rows and takes 10.
        /// </summary>
        public async Task<Tuple<string, int>> GetPressReleaseData(long languageId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                // Falls back to ModifiedDate. The name is passed as a string to the OrderBy
                // extension from UtilityLayer.Extensions, together with OrderDir.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                var objlist = new List<ModelLayer.DatabaseModels.PressRelease>();
                // This is true for every value except the literal text "null". An empty search is
                // Contains(""), which matches every title. For "null", each title is compared with
                // itself and also matches, so both cases return the unfiltered set.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                if (languageId==0)
                {
                    // The count is taken with the same predicate as the page query, so the total
                    // can drive paging.
                    TotalCount = await _context.PressReleases.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true)
                        .CountAsync();
                    objlist = await _context.PressReleases
                      .Where(p => p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                      .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
                }
                else
                {
                    TotalCount = await _context.PressReleases.Where(p => p.LanguageId == languageId && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true)
                        .CountAsync();
                    objlist = await _context.PressReleases
                      .Where(p => p.LanguageId == languageId &&p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                      .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
                }
                return new Tuple<string, int>(objlist.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Public listing: only valid releases with status Published whose language code is "en",
        /// sorted by PublishedDate unless the caller names another property. Paging and title
        /// search work as in GetPressReleaseData.
        /// </summary>
        public async Task<Tuple<string, int>> GetPressReleaseDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            try
            {
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "PublishedDate";
                }
                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                var objlist = new List<ModelLayer.DatabaseModels.PressRelease>();
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                if (!string.IsNullOrEmpty(SearchText))
                {
                    // The title filter and the three conditions run in the database;
                    // Include(Language) lets the language code filter join the language table.
                    TotalCount = await _context.PressReleases.Include(p => p.Language).Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.Language.LanguageCode.ToLower() == "en" && p.IsValid == true && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published)
                        .CountAsync();
                    objlist = await _context.PressReleases.Include(p => p.Language)
                      .Where(p => p.IsValid == true && p.Language.LanguageCode.ToLower() == "en" && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                      .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
                }
                else
                {
                    // With an empty search text, the Contains filter matches every title, so all
                    // published English releases are counted and paged.
                    TotalCount = await _context.PressReleases.Include(p => p.Language).Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.Language.LanguageCode.ToLower() == "en" && p.IsValid == true && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published)
                        .CountAsync();
                    objlist = await _context.PressReleases.Include(p => p.Language)
                      .Where(p => p.IsValid == true && p.Language.LanguageCode.ToLower() == "en" && p.status == (int)ModelLayer.DatabaseModels.Enum.PressReleaseStatus.Published && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                      .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync();
                }
                return new Tuple<string, int>(objlist.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Pages the TallazoNews set, not PressReleases: valid rows only, title search,
        /// ModifiedDate as the default sort, 1-based pages.
        /// </summary>
        public async Task<Tuple<string, int>> GetTallazoNewsData( string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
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
                int TotalCount = 0;
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                
                TotalCount = await _context.TallazoNews.Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true)
                  .CountAsync();
                // The page is fetched and serialized in one expression; TotalCount comes from the
                // query above with the same filter.
                return new Tuple<string, int>((await _context.TallazoNews
                  .Where(p =>  p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                  .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Pages the active, valid releases mapped to one category, with title search and sorting
        /// as in GetPressReleaseData. The result JSON is built with ReferenceLoopHandling.Ignore
        /// directly, not through the extension.
        /// </summary>
        public async Task<Tuple<string, int>> LoadDataTableWithPagination(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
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

                // The release ids for the category are loaded into memory synchronously. Contains
                // then turns into an IN list in the queries below, so a category with no mappings
                // yields a count of 0 and an empty page.
                List<long> PressReleaseMapIds = _context.PressReleaseCategoryMapping.Where(p => p.CategoryId == CategoryId).Select(p => p.PressReleaseId).ToList();
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                var TotalCount = await _context.PressReleases.Where(p => p.IsValid == true && p.IsActive == true && PressReleaseMapIds.Contains(p.PRId) && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())).CountAsync();
                return new Tuple<string, int>(JsonConvert.SerializeObject((await _context.PressReleases
                   .Where(p => p.IsValid == true && p.IsActive == true && PressReleaseMapIds.Contains(p.PRId) && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()))
                   .AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()), new JsonSerializerSettings
                   {
                       ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                   }), TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns all active, valid releases mapped to the category, unpaged, in two queries: the
        /// mapped ids first, then the releases. A category with no matches still reports success,
        /// with "[]" as Data.
        /// </summary>
        public async Task<string> PressReleaseCategoryData(long CategoryId)
        {
            try
            {

                List<long> pressReleaseIds = await _context.PressReleaseCategoryMapping.Where(p => p.CategoryId == CategoryId).Select(p => p.PressReleaseId).ToListAsync();
                List<ModelLayer.DatabaseModels.PressRelease> listData = await _context.PressReleases.Where(p => p.IsActive == true && p.IsValid == true && pressReleaseIds.Contains(p.PRId)).ToListAsync();
                if (listData != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(listData);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = "Press Release";
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region PressRelease List

        /// <summary>
        /// Returns all valid releases unpaged. No rows gives the NoDataFound message rather than
        /// DataNotFound.
        /// </summary>
        public async Task<string> PressReleaseList()
        {
            try
            {
                if (await _context.PressReleases.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.PressReleases.Where(p => p.IsValid == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "PressReleases");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region GetDataById
        /// <summary>
        /// Loads one release for editing whatever its IsValid value, detached and with its
        /// Language.
        /// </summary>
        public async Task<string> GetDataById(long Id)
        {
            try
            {
                var data = await _context.PressReleases.AsNoTracking().Include(p => p.Language).Where(p => p.PRId == Id).FirstOrDefaultAsync();
               
                if (data != null)
                {
                    // Flattens the category ids into the same comma-separated form that Add and
                    // Update parse. Mappings for ids 3 and 9 become "3,9", and a release with no
                    // mappings gets an empty string.
                    data.PressReleaseCategoryMapping = string.Join(",", _context.PressReleaseCategoryMapping.Where(p => p.PressReleaseId == Id).Select(p => p.CategoryId).ToList().Select(n => n.ToString()).ToArray());
                    ResponseMessage.IsSuccess = true; 
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion

        #region SearchList

        /// <summary>
        /// Returns every valid release whose title contains the text, with no paging. Null or empty
        /// text becomes "", which matches all valid titles. The response always reports success,
        /// even with no matches.
        /// </summary>
        public async Task<string> GetDataBySearchText(string searchText)
        {
            try
            {
                string searchByText = "";
                if (!string.IsNullOrEmpty(searchText))
                {
                    searchByText = searchText;
                }
                // There is no ToLower here. Whether the match ignores case depends on how the
                // database compares strings.
                var data = await _context.PressReleases.AsNoTracking().Where(p => p.Title.Contains(searchByText) && p.IsValid == true).ToListAsync();

                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(data);
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion
        #region Delete
        /// <summary>
        /// Soft-deletes a release by setting IsValid to false and hard-deletes its URL mappings.
        /// Its title and Url then pass Add's duplicate checks again, while the release's category
        /// mappings remain stored.
        /// </summary>
        public async Task<string> Delete(long Id, long LoginUserId)
        {
            try
            {
                // The existence check ignores IsValid, so deleting an already deleted release
                // succeeds again and updates its modified fields.
                if (!await _context.PressReleases.AnyAsync(p => p.PRId == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                }
                else
                {
                    ModelLayer.DatabaseModels.PressRelease pressRelease = await _context.PressReleases.FindAsync(Id);

                    if (pressRelease != null)
                    {
                        var URLMapping = await _context.URLMapping.Where(p => p.TypeId == Id && p.Type == (int)ModelLayer.DatabaseModels.Enum.Type.PressRelease).ToListAsync();
                        pressRelease.IsValid = false;
                        pressRelease.ModifiedBy = LoginUserId;
                        pressRelease.ModifiedDate = DateTime.UtcNow;
                        _context.Update(pressRelease);
                        _context.RemoveRange(URLMapping);

                        // One SaveChanges writes the flag change and the mapping removals
                        // together, so they succeed or fail as a unit.
                        if (Convert.ToBoolean(_context.SaveChanges()))
                        {
                            ResponseMessage.IsSuccess = true; 
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "PressRelease");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "PressRelease");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                    }
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        // Map FIle url With Press Release
        #region MapFileUrlWithPressRelease
        public void MapFileUrlWithPressRelease(long Id, string FileUrl)
        {
            try
            {
                // Stores a lower-cased file path or URL as the release image. FileUrl must not be
                // null, or ToLower throws. The outcome goes only into the shared ResponseMessage,
                // because the method returns nothing.
                var data = _context.PressReleases.Find(Id);
               
                if (data != null)
                {
                    data.Image = FileUrl.ToLower();
                    // Only ModifiedDate changes here; ModifiedBy keeps its previous value.
                    data.ModifiedDate = DateTime.UtcNow;
                    _context.Update(data);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "PressRelease");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "PressRelease");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads a release in full for display, whatever its IsValid value. It attaches the first
        /// linked report with its category, language, cluster and licenses, the category mappings
        /// with their categories, and the language codes of its Url siblings.
        /// </summary>
        public async Task<string> GetPressReleaseDataById(long PRId)
        {
            try
            {
                if (await _context.PressReleases.AnyAsync(p => p.PRId == PRId))
                {
                    // This query is tracked, unlike GetDataById. The AnyAsync check above
                    // guarantees a row here unless it is removed between the two queries.
                    var data = await _context.PressReleases.Include(p => p.Language).Where(p=>p.PRId ==PRId).FirstOrDefaultAsync();
                    // The report is chosen without IsActive or IsValid filters, unlike
                    // GetURLMappingByUrlAndLanguage, so an inactive report can be returned.
                    data.MRRReports = await _context.MRRReports.Include(p => p.Category).Include(p => p.Language).Include(p => p.MRRCluster).ThenInclude(p => p.MRRClusterLicenseMapping).ThenInclude(p => p.License).Where(p => p.PRId == PRId).FirstOrDefaultAsync();

                    // Mappings are assigned only when at least one exists. Otherwise the property
                    // keeps whatever value the loaded entity already has.
                    if (_context.PressReleaseCategoryMapping.Any(p=>p.PressReleaseId==data.PRId))
                    {
                        data.PressReleaseCategoryMappings = await _context.PressReleaseCategoryMapping.Include(p => p.Category).Where(p => p.PressReleaseId == data.PRId).ToListAsync();

                    }
                    data.PressReleaseURLLanguageCodeList = await _context.PressReleases.Where(p => p.IsActive && p.IsValid && p.Url == data.Url).Select(p => p.Language.LanguageCode).ToListAsync();
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(data, new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "PressRelease");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
