/*
 * Manages add-on sub-categories, each tied to a parent category by AddOnCategoryID and carrying a
 * title, a description, a decimal price and a file URL. As in the category service, most methods
 * fill one ResponseModel kept for the life of the instance and return it serialized to JSON.
 * Deletion only sets IsValid to false. Add and update also put the saved entity into Data. The
 * list and paged queries load each row's parent category through Include.
 * MapFileUrlWithAddOnSubCategory sets the stored file URL of an existing row on its own.
 */
using DataLayer;
using HtmlAgilityPack;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;
using System.Linq;
using System.Collections.Generic;
using UtilityLayer.Extensions;

namespace BusinessLayer.AddOnSubCategories
{
    using AddOnSubCategories = ModelLayer.DatabaseModels.AddOnSubCategories;

    /// <summary>
    /// Holds one context and one response object for all of its calls. The async methods await EF
    /// Core operations on that context, and a DbContext does not support concurrent operations, so
    /// one instance must not run two of these calls at the same time.
    /// </summary>
    public class AddOnSubCategoriesService : IAddOnSubCategories
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Reused across calls on this instance; each branch sets only the fields it needs and
        /// leaves the rest as an earlier call left them.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        public AddOnSubCategoriesService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        /// <summary>
        /// Add new AddOn Sub Category.
        /// </summary>
        /// <param name="Title"></param>
        /// <param name="Description"></param>
        /// <param name="Price"></param>
        /// <param name="FileUrl"></param>
        /// <param name="LoginUserID"></param>
        /// <param name="CategoryId"></param>
        /// <returns></returns>
        public async Task<string> AddAddOnSubCategory(string Title, string Description, string Price,string FileUrl, long LoginUserID, long CategoryId)
        {
            // Every exception is rethrown unchanged with a bare throw, so callers see the original
            // error and stack trace.
            try
            {
                // Duplicate titles are checked across all valid sub-categories whatever their
                // parent. Two different categories therefore cannot each hold a valid sub-category
                // titled "Gift Box".
                if (await _context.AddOnSubCategories.AnyAsync(p => p.Title == Title && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Addon Sub Category Name");
                }
                else
                {
                    // Convert.ToDecimal parses Price using the current culture. A null Price
                    // becomes 0, while text such as "abc" throws a FormatException that leaves the
                    // method through the catch below.
                    AddOnSubCategories AddOnSubCategories = new AddOnSubCategories()
                    {
                        AddOnCategoryID = CategoryId,
                        Title = Title,
                        Price = Convert.ToDecimal(Price),
                        Description = Description,
                        FileUrl = FileUrl,
                        CreatedBy = LoginUserID,
                        ModifiedBy = LoginUserID,
                        CreatedDate = DateTime.UtcNow
                    };
                    // AddAsync only starts tracking the entity. The row is written by
                    // SaveChangesAsync below, so any key generated by the database is already on
                    // the entity when it is serialized into Data.
                    await _context.AddAsync(AddOnSubCategories);
                    // A positive row count from SaveChangesAsync means the insert succeeded.
                    if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.Data = JsonConvert.SerializeObject(AddOnSubCategories);
                        ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Addon Sub Category");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Addon Sub Category");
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
        /// Delete Addon Sub Categories.
        /// </summary>
        /// <param name="LoginUserID"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<string> DeleteAddOnSubCategory(long LoginUserID, long Id)
        {
            try
            {
                // Existence is checked by id only and ignores IsValid, so an already deleted
                // sub-category is marked deleted again rather than reported as missing.
                if (!await _context.AddOnSubCategories.AnyAsync(p => p.AddOnSubCategoryID == Id))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Sub Category");
                }
                else
                {
                    AddOnSubCategories AddOnSubCategories = await _context.AddOnSubCategories.FindAsync(Id);
                    if (AddOnSubCategories != null)
                    {
                        // Soft delete: the row remains but drops out of the list, the paged query
                        // and the duplicate checks, all of which require IsValid to be true.
                        AddOnSubCategories.IsValid = false;
                        AddOnSubCategories.ModifiedBy = LoginUserID;
                        AddOnSubCategories.ModifiedDate = DateTime.UtcNow;
                        _context.Update(AddOnSubCategories);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Addon Sub Category");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Addon Sub Category");
                        }

                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Sub Category");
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
        /// Get Addon Sub Category by Id.
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<string> GetAddOnSubCategoryById(long Id)
        {

            try
            {
                // FindAsync returns the row even when IsValid is false, and the parent category is
                // not explicitly loaded here.
                AddOnSubCategories AddOnSubCategories = await _context.AddOnSubCategories.FindAsync(Id);
                if (AddOnSubCategories != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(AddOnSubCategories);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Sub Category");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }



        /// <summary>
        /// List of AddOn Sub Categories
        /// </summary>
        /// <returns></returns>
        public async Task<string> ListOfAddOnSubCategory()
        {
            try
            {
                // The code counts first and loads the list only when at least one valid row
                // exists, so no valid rows yields IsSuccess false and the no-data message instead
                // of an empty array.
                if (await _context.AddOnSubCategories.CountAsync(p => p.IsValid == true) > 0)
                {
                    ResponseMessage.IsSuccess = true;
                    // Include loads the parent category row for each result, so the serialized
                    // JSON carries each parent alongside its sub-category.
                    ResponseMessage.Data = JsonConvert.SerializeObject(await _context.AddOnSubCategories.Include(p=>p.AddOnCategories).Where(p => p.IsValid == true).ToListAsync());
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "AddOn Sub Categories");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Update AddOn Sub Categories
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Title"></param>
        /// <param name="Price"></param>
        /// <param name="Description"></param>
        /// <param name="FileUrl"></param>
        /// <param name="LoginUserID"></param>
        /// <param name="CategoryId"></param>
        /// <returns></returns>
        public async Task<string> UpdateAddOnSubCategory(long Id, string Title, string Description, string Price, string FileUrl, long LoginUserID, long CategoryId)
        {
            try
            {
                // The row being edited is excluded, so keeping a sub-category's current title is
                // not treated as a duplicate.
                if (await _context.AddOnSubCategories.AnyAsync(p => p.Title == Title && p.AddOnSubCategoryID != Id && p.IsValid == true))
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "AddOn Sub Categories Name");
                }
                else
                {
                    AddOnSubCategories result = await _context.AddOnSubCategories.FindAsync(Id);
                    if (result != null)
                    {
                        // The parent category, title, price and description are replaced. Price is
                        // parsed as in the add method, so a null Price stores 0 and badly
                        // formatted text throws.
                        result.AddOnCategoryID = CategoryId;
                        result.Title = Title;
                        result.Price = Convert.ToDecimal(Price);
                        result.Description = Description;
                        result.ModifiedBy = LoginUserID;
                        result.ModifiedDate = DateTime.UtcNow;
                        // Detaching and then calling Update reattaches the entity with every
                        // property marked modified. SaveChangesAsync then writes all columns of
                        // the row, not only the ones changed above.
                        _context.Entry(result).State = EntityState.Detached;
                        _context.Update(result);
                        if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                        {
                            ResponseMessage.IsSuccess = true;
                            // Data receives the entity as it stands after the save, including the
                            // new ModifiedBy and ModifiedDate values.
                            ResponseMessage.Data = JsonConvert.SerializeObject(result);
                            ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "AddOn Sub Categories");
                        }
                        else
                        {
                            ResponseMessage.IsSuccess = false;
                            ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "AddOn Sub Categories");
                        }
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "AddOn Sub Categories");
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
        /// Map Sub Category with Files
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="FileUrl"></param>
        public void MapFileUrlWithAddOnSubCategory(long Id, string FileUrl)
        {
            // The catch rethrows the caught exception to the caller.
            try
            {
                AddOnSubCategories result = _context.AddOnSubCategories.Find(Id);
                if (result != null)
                {
                    // The URL is stored in lower case. A null FileUrl throws a
                    // NullReferenceException here, which the catch passes on.
                    result.FileUrl = FileUrl.ToLower();
                    result.ModifiedDate = DateTime.UtcNow;
                    _context.Update(result);
                    // SaveChanges is synchronous in this method; a positive row count marks
                    // success in the shared response object.
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "AddOn Sub Categories");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "AddOn Sub Categories");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "AddOn Sub Categories");
                }
                JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
               throw ex;
            }
        }

        /// <summary>
        /// Get AddOn Sub Category Data
        /// </summary>
        /// <param name="SearchText"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="OrderBy"></param>
        /// <param name="OrderDir"></param>
        /// <returns></returns>
        public async Task<Tuple<string, int>> GetAddOnSubCategoryData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            try
            {
                // A blank sort column falls back to ModifiedDate. Unlike the category service,
                // OrderDir has no default value, so the caller always supplies it.
                if (String.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ModifiedDate";
                }
                if (String.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }
                int TotalCount = 0;
                // This is true unless SearchText is the literal text "null". An empty search
                // matches every title because Contains("") is true. With "null", each title is
                // compared with itself, so every valid row matches.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
                // Matching valid rows are counted before paging, so the total stays the same for
                // any PageNumber or PageSize.
                TotalCount = await _context.AddOnSubCategories.Include(x => x.AddOnCategories).Where(p => p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower()) && p.IsValid == true).CountAsync();
                // This uses the same title and IsValid filter as the count, plus each row's parent
                // category. The column name and direction go to the OrderBy extension. Page 2 with
                // size 25 skips 25 rows and takes up to 25. If the two filters drifted apart, the
                // total would no longer describe the rows being paged.
                var json = (await _context.AddOnSubCategories.Include(x => x.AddOnCategories).Where(p => p.IsValid == true && p.Title.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.Title.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling();
                return new Tuple<string, int>(json, TotalCount);
            }
            catch (Exception)
            {

                throw;
            }


        }
    }
}
