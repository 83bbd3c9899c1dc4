/*
 * Runs category operations over the Entity Framework DatabaseContext: create, update, soft delete,
 * lookups, paged search, file-URL mapping and category-to-client mappings. Most methods run a LINQ
 * query or a SaveChanges call, fill the shared ResponseMessage and return it as a JSON string.
 * Entity payloads are serialized separately into its Data property, so callers receive JSON nested
 * inside JSON. The paged search instead returns a tuple of the serialized page and the total match
 * count. Category writes stamp UTC audit fields and treat any nonzero SaveChanges count as
 * success.
 */
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using DataLayer;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;
using ModelLayer.UtilityModel;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;

namespace BusinessLayer.Categories
{
    public class CategoriesService : ICategories
    {
        /// <summary>
        /// Injected context; every query and save in this class goes through it, so tracked
        /// entities are shared across calls made on the same service instance.
        /// </summary>
        private readonly DataLayer.DatabaseContext _context;
        /// <summary>
        /// One response object per service instance, reused by every method. Each method sets
        /// IsSuccess and only some of Data, SuccessMessage and ErrorMessage. Any property a method
        /// leaves unset keeps the value from an earlier call on the same instance.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();
        #region constractor
        public CategoriesService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;

        }
        #endregion

        /// <summary>
        /// Stamps CreatedBy and CreatedDate, inserts the category and reports the outcome as JSON.
        /// </summary>
        public string AddCategory(Category category, long LoginUserID)
        {
            try
            {
                category.CreatedBy = LoginUserID;
                category.CreatedDate = DateTime.UtcNow;
                _context.Add(category);
                // SaveChanges returns the number of rows written; Convert.ToBoolean maps 1 to true
                // and 0 to false, so any nonzero count counts as success.
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    this.ResponseMessage.IsSuccess = true;
                    // Serialized after the save, so the payload carries any key values the
                    // database generated for the new row.
                    this.ResponseMessage.Data = JsonConvert.SerializeObject(category);
                    this.ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Category");
                }
                else
                {
                    this.ResponseMessage.IsSuccess = false;
                    this.ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Category");
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so database errors reach the caller instead of becoming a
                // failure response.
                throw;
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public string UpdateCategory(Category category, long LoginUserID)
        {
            // The existence check is a separate query and does not attach the found row, so the
            // passed object is the only instance tracked for this key.
            if (_context.Categories.Any(p => p.CategoryId == category.CategoryId))
            {
                category.ModifiedBy = LoginUserID;
                category.ModifiedDate = DateTime.UtcNow;
                // Forcing the passed instance to Detached lets Update attach it fresh as Modified,
                // so every mapped column of the row is overwritten from the passed object,
                // including creation fields as the caller sent them.
                _context.Entry(category).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                _context.Update(category);
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    this.ResponseMessage.IsSuccess = true;
                    this.ResponseMessage.Data = JsonConvert.SerializeObject(category);
                    this.ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Category");
                }
                else
                {
                    this.ResponseMessage.IsSuccess = false;
                    this.ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Category");
                }
            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Read-only lookup: AsNoTracking keeps the result out of the context. It does not filter
        /// on IsValid, so soft-deleted categories are still returned here.
        /// </summary>
        public string GetCategoryById(long CategoryId)
        {
            Category category = (from p in _context.Categories
                                 where p.CategoryId == CategoryId
                                 select p).AsNoTracking().FirstOrDefault();
            if (category != null)
            {
                this.ResponseMessage.IsSuccess = true;
                this.ResponseMessage.Data = JsonConvert.SerializeObject(category);
            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Loads every category that is both active and valid; an empty result is reported as not
        /// found rather than as an empty list.
        /// </summary>
        public string GetAllCategoriesformultiselect()
        {
            List<Category> category = (from p in _context.Categories
                                       where p.IsActive == true && p.IsValid == true
                                       select p).ToList();
            if (category.Count() > 0)
            {
                this.ResponseMessage.IsSuccess = true;
                this.ResponseMessage.Data = JsonConvert.SerializeObject(category);
            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Children of one parent, sorted by name. This always reports success: with no children,
        /// Data is the serialized empty list "[]".
        /// </summary>
        public string GetCategoryByParentId(long ParentId)
        {
            List<Category> category = (from p in _context.Categories
                                        where p.IsValid == true && p.ParentCategory == ParentId
                                        orderby p.CategoryName
                                        select p).ToList();

            this.ResponseMessage.IsSuccess = true;
            this.ResponseMessage.Data = JsonConvert.SerializeObject(category);

            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Soft delete: the row stays in the table with IsValid set to false, which hides it from
        /// the queries here that filter on IsValid.
        /// </summary>
        public string DeleteCategory(long LoginUserID, long CategoryId)
        {
            if (!_context.Categories.Any(p => p.CategoryId == CategoryId))
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");

            }
            else
            {
                // Find returns the already tracked instance if there is one, otherwise it queries
                // by key.
                var category = _context.Categories.Find(CategoryId);
                if (category != null)
                {
                    category.IsValid = false;
                    category.ModifiedBy = LoginUserID;
                    category.ModifiedDate = DateTime.UtcNow;
                    _context.Update(category);

                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        this.ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Category");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Category");
                    }
                }
                else
                {
                    this.ResponseMessage.IsSuccess = false;
                    this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        public string ListOfCategory()
        {
            // Counts first and then queries again for the rows, so the database is hit twice when
            // matches exist.
            if (_context.Categories.Count(p => p.IsValid == true && p.IsActive == true) > 0)
            {
                this.ResponseMessage.IsSuccess = true;
                this.ResponseMessage.Data = JsonConvert.SerializeObject(_context.Categories.Where(p => p.IsValid == true && p.IsActive == true).ToList());

            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Builds text/value pairs for the categories that have at least one active, valid insight,
        /// using the insights' included Category navigation.
        /// </summary>
        public string GetCategoryListData()
        {
            var categoryList = new List<TextValueBindingModel>();
            var insightList = _context.Insights.Include(p => p.Category).Where(p => p.IsActive && p.IsValid).ToList();
            if (insightList.Count > 0)
            {
                // In a tracking query, insights that share a category point to the same Category
                // instance, so Distinct keeps one entry per category. For example, three insights
                // in two categories yield two pairs.
                var categories = (from p in insightList select p.Category).Distinct().ToList();
                foreach (var category in categories)
                {
                    TextValueBindingModel textValueBindingModel = new TextValueBindingModel();
                    textValueBindingModel.Text = category.CategoryName;
                    textValueBindingModel.Value = category.CategoryId;
                    categoryList.Add(textValueBindingModel);
                }
                this.ResponseMessage.IsSuccess = true;
                this.ResponseMessage.Data = JsonConvert.SerializeObject(categoryList);

            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Server-side paging for a grid: returns the page as loop-safe JSON plus the count of all
        /// matches before paging, so the caller can work out page totals.
        /// </summary>
        public async Task<Tuple<string, int>> GetCategroryData(string SearchText, int PageNumber, int PageSize, string OrderBy,
        string OrderDir = "desc")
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
                var DataList = new List<Category>();

                // An empty search gives true, so Contains("") matches every name. The literal text
                // "null" gives false, so each name is compared with itself and again every row
                // matches.
                var hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                // The count uses the same filters as the page query, but without ordering or
                // paging.
                TotalCount = await _context.Categories.Where(p => p.CategoryName.ToLower().Contains(hasSearchText ?
                                                                    SearchText.ToLower()
                                                                    : p.CategoryName.ToLower()) && p.IsValid==true).CountAsync();

                // The string OrderBy extension is passed the column name and direction; when none
                // is given, ModifiedDate and "desc" are used.
                var category = (from p in _context.Categories.Where(p => p.IsValid == true &&
                            p.CategoryName.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.CategoryName.ToLower())
                                                                              ).AsQueryable().OrderBy(OrderBy, OrderDir)
                                select p).Skip((PageNumber - 1) * PageSize).Take(PageSize);

                var Data = await category.ToListAsync();

                DataList.AddRange(Data);

                return new Tuple<string, int>(DataList.SerializeObjectWithLoopHandling(),
                                              TotalCount);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the top-level categories (ParentCategory 0) that are visible on the website,
        /// active and valid.
        /// </summary>
        public async Task<string> IndustriesList()
        {
            var industries = await _context.Categories.Where(p => p.IsVisibleOnWebsite == true && p.IsActive == true && p.IsValid == true && p.ParentCategory == 0).ToListAsync();

            if (industries.Count > 0)
            {
                this.ResponseMessage.IsSuccess = true;
                this.ResponseMessage.Data = industries.SerializeObjectWithLoopHandling();

            }
            else
            {
                this.ResponseMessage.IsSuccess = false;
                this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Inudstries");
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Stores uploaded file URLs on a category. Each tuple's first item names the slot and its
        /// second item is the URL. The URL is lowercased before it is stored.
        /// </summary>
        public string MapCategoryFileUrl(long CategoryId, List<Tuple<string, string>> fileUrlData)
        {
            try
            {
                var category = _context.Categories.Find(CategoryId);
                if (category != null)
                {
                    foreach (var FileData in fileUrlData)
                    {
                        // The slot name is matched case-insensitively: "categoryicon" and
                        // "categoryimage" set their own fields, and any other name sets CardImage.
                        // If a slot appears more than once, the last tuple wins.
                        if (FileData.Item1.ToLower() == "categoryicon")
                        {
                            category.CategoryIcon = FileData.Item2.ToLower();

                        }
                        else if (FileData.Item1.ToLower() == "categoryimage")
                        {
                            category.CategoryImage = FileData.Item2.ToLower();
                        }
                        else
                        {
                            category.CardImage = FileData.Item2.ToLower();

                        }
                    }
                    // This runs even when the list is empty, so the save still writes a new
                    // ModifiedDate and reports success.
                    category.ModifiedDate = DateTime.UtcNow;
                    _context.Update(category);

                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        this.ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Category");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Category");
                    }
                }
                else
                {
                    this.ResponseMessage.IsSuccess = false;
                    this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Lists every valid client as a text/value pair. IsSelected is true when a mapping row
        /// links that client to the category. For example, with clients 1 and 2 and a mapping only
        /// for client 2, client 1 is unselected and client 2 is selected.
        /// </summary>
        public async Task<string> GetClientCategoryMapping(long CategoryId)
        {
            try
            {
                List<TextValueWithSelectedBindingValue> textValueWithSelectedBindingValue = new List<TextValueWithSelectedBindingValue>();

                List<CategoryClientMappings> categoryClient = new List<CategoryClientMappings>();
                // Loads the existing mappings once, so the selection test below runs in memory.
                categoryClient = await _context.CategoryClientMappings.Include(p => p.Clients).Where(p => p.CategoryId == CategoryId).OrderBy(p => p.Clients.Name).ToListAsync();

                var clients = await _context.Clients.Where(p => p.IsValid == true).ToListAsync();
                // The result lists clients in the order the clients query returns them. With no
                // valid clients, the method fails even if mappings exist.
                if (clients.Count > 0)
                {
                    foreach (var item in clients)
                    {
                        textValueWithSelectedBindingValue.Add(new TextValueWithSelectedBindingValue
                        {
                            Text = item.Name,
                            Value = item.ClientID,
                            IsSelected = categoryClient.Any(p => p.ClientId == item.ClientID)
                        });
                    }
                    this.ResponseMessage.IsSuccess = true;
                    // Ignoring reference loops keeps the serializer from following navigation
                    // properties back into each other.
                    this.ResponseMessage.Data = JsonConvert.SerializeObject(textValueWithSelectedBindingValue, Formatting.None,
                                               new JsonSerializerSettings()
                                               {
                                                   ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                               });
                }
                else
                {
                    this.ResponseMessage.IsSuccess = false;
                    this.ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
            }
            catch(Exception ex)
            {
                throw ex;
            }
            
        }

        /// <summary>
        /// Toggles one category–client link. Unselecting removes all matching rows, and selecting
        /// inserts one new row.
        /// </summary>
        public async Task<string> AddClientCategoryMapping(long CategoryId, long ClientId, bool IsSelected)
        {
            try
            {
                if (!IsSelected)
                {
                    var categoryClientMapping = await _context.CategoryClientMappings.Where(p => p.ClientId == ClientId && p.CategoryId == CategoryId).ToListAsync();
                    _context.CategoryClientMappings.RemoveRange(categoryClientMapping);

                    // If no mapping existed, nothing is removed, SaveChangesAsync returns 0 and
                    // the result is reported as a failed delete.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        this.ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Client Mapping");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Client Mapping");
                    }

                }
                else
                {
                    // Inserts without checking for an existing row for the same pair; whether a
                    // repeat is accepted depends on the database constraints.
                    CategoryClientMappings categoryClientMapping = new CategoryClientMappings
                    {
                        ClientId = ClientId,
                        CategoryId = CategoryId
                    };
                    await _context.CategoryClientMappings.AddAsync(categoryClientMapping);
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        this.ResponseMessage.IsSuccess = true;
                        this.ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Client Mapping");
                    }
                    else
                    {
                        this.ResponseMessage.IsSuccess = false;
                        this.ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Client Mapping");
                    }
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
