/*
 * Manages add-on category rows through the DatabaseContext. It can create, rename, soft-delete and
 * fetch one category, list the valid categories, and return a searched, sorted page of them. Every
 * method except the paged one fills the single ResponseModel held by the service with a success
 * flag plus a message or data, then returns that object serialized as a JSON string. Rows are
 * never removed: deletion sets IsValid to false, and the duplicate check, the list and the page
 * query look only at rows whose IsValid is true. The paged method instead returns the page's JSON
 * together with the total number of matching rows.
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
using UtilityLayer.StaticMessages;
using UtilityLayer.Extensions;

namespace BusinessLayer.AddOnCategories
{
    using AddOnCategories = ModelLayer.DatabaseModels.AddOnCategories;

    /// <summary>
    /// Implements IAddOnCategories over EF Core. An instance holds one context and one response
    /// object, so every call made on the same instance uses both.
    /// </summary>
    public class AddOnCategoriesService : IAddOnCategories
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// Created once per service instance and changed by each method. A call sets IsSuccess and
        /// only the message or Data field its branch needs, and leaves the other fields as they
        /// already were.
        /// </summary>
        private readonly ModelLayer.ResponseModel.ResponseModel ResponseMessage = new ModelLayer.ResponseModel.ResponseModel();
        /// <summary>
        /// Add On categories service constructor.
        /// </summary>
        public AddOnCategoriesService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        /// <summary>
        /// Add new AddOn Category.
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="LoginUserID"></param>
        /// <returns></returns>
        
        public string AddAddOnCategory(string Name, long LoginUserID)
        {
            // Only valid rows count as duplicates, so a title held only by soft-deleted categories
            // can be added again. The comparison runs in the database, so whether it is
            // case-sensitive depends on the column's collation.
            if (_context.AddOnCategories.Any(p => p.AddOnCategoryTitle == Name && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Addon Category Name");
            }
            else
            {
                // The creator is also recorded as the last modifier, while ModifiedDate is left
                // unset on creation.
                AddOnCategories AddOnCategories = new AddOnCategories()
                {
                    AddOnCategoryTitle = Name,
                    CreatedBy = LoginUserID,
                    ModifiedBy = LoginUserID,
                    CreatedDate = DateTime.UtcNow
                };
                _context.Add(AddOnCategories);
                // SaveChanges returns the number of rows written, and Convert.ToBoolean turns 1
                // into success and 0 into failure.
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Addon Category");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Addon Category");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Update AddOn Category.
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="Title"></param>
        /// <param name="LoginUserID"></param>
        /// <returns></returns>
        
        public string UpdateAddOnCategory(long Id, string Title, long LoginUserID)
        {
            // The row being edited is excluded, so saving category 5 under its own current title
            // is not reported as a duplicate, but taking a title held by another valid row is.
            if (_context.AddOnCategories.Any(p => p.AddOnCategoryTitle == Title && p.AddOnCategoryID != Id && p.IsValid == true))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.AlreadyExists.Replace("@Type", "Addon Category Name");
            }
            else
            {
                // Find returns the row whatever its IsValid value, so a soft-deleted category can
                // still be renamed here.
                AddOnCategories result = _context.AddOnCategories.Find(Id);
                if (result != null)
                {
                    result.AddOnCategoryTitle = Title;
                    result.ModifiedBy = LoginUserID;
                    result.ModifiedDate = DateTime.UtcNow;
                    _context.Update(result);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Addon Category");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotUpdated.Replace("@Type", "Addon Category");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Category");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }

        /// <summary>
        /// Get AddOn Category.
        /// </summary>
        /// <param name="AddOnCategoryId"></param>
        /// <returns></returns>
        
        public string GetAddOnCategoryById(long AddOnCategoryId)
        {

            // Find checks entities the context already tracks before querying the database, and it
            // returns soft-deleted rows as well.
            AddOnCategories result = _context.AddOnCategories.Find(AddOnCategoryId);
            if (result != null)
            {
                ResponseMessage.IsSuccess = true;
                // Data holds the entity already serialized, so the outer JSON carries it as a
                // nested string that a caller has to parse a second time.
                ResponseMessage.Data = JsonConvert.SerializeObject(result);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Addon Category");
            }
            return JsonConvert.SerializeObject(ResponseMessage);

        }



        /// <summary>
        /// Delete AddOn Category.
        /// </summary>
        /// <param name="LoginUserId"></param>
        /// <param name="AddOnCategoryId"></param>
        /// <returns></returns>
        
        public string DeleteAddOnCategory(long LoginUserId, long AddOnCategoryId)
        {
            // The existence check ignores IsValid, so a category that is already deleted passes
            // and is marked deleted again. The not-found messages in this method use the label
            // "Category" rather than "Addon Category".
            if (!_context.AddOnCategories.Any(p => p.AddOnCategoryID == AddOnCategoryId))
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
            }
            else
            {
                AddOnCategories AddOnCategories = _context.AddOnCategories.Find(AddOnCategoryId);
                if (AddOnCategories != null)
                {
                    // Soft delete: the row stays in the table with IsValid false, which hides it
                    // from the list, from paging and from the duplicate checks.
                    AddOnCategories.IsValid = false;
                    AddOnCategories.ModifiedBy = LoginUserId;
                    AddOnCategories.ModifiedDate = DateTime.UtcNow;
                    _context.Update(AddOnCategories);
                    if (Convert.ToBoolean(_context.SaveChanges()))
                    {
                        ResponseMessage.IsSuccess = true;
                        ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", "Addon Category");
                    }
                    else
                    {
                        ResponseMessage.IsSuccess = false;
                        ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", "Addon Category");
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Category");
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }



        /// <summary>
        /// List of AdOn Categories
        /// </summary>
        /// <returns></returns>
        
        public string ListOfAddOnCategory()
        {

            // The code counts first and loads the list only when at least one valid row exists. A
            // table with no valid rows therefore yields IsSuccess false with the no-data message
            // instead of an empty array.
            if (_context.AddOnCategories.Count(p => p.IsValid == true) > 0)
            {
                ResponseMessage.IsSuccess = true;
				ResponseMessage.Data = JsonConvert.SerializeObject(_context.AddOnCategories.Where(p => p.IsValid == true).ToList());
			}
			else
			{
				ResponseMessage.IsSuccess = false;
				ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", "Addon Category");
			}
			return JsonConvert.SerializeObject(ResponseMessage);
		}

		/// <summary>
		/// Get AddOn Categories Data.
		/// </summary>
		/// <param name="SearchText"></param>
		/// <param name="PageNumber"></param>
		/// <param name="PageSize"></param>
		/// <param name="OrderBy"></param>
		/// <param name="OrderDir"></param>
		/// <returns></returns>

		public async Task<Tuple<string, int>> GetAddOnCategoriesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
		{
			// The catch uses a bare throw, which keeps the original exception and its stack trace,
			// so database errors reach the caller unchanged.
			try
			{
				// A blank sort column falls back to ModifiedDate. OrderDir becomes "desc" only
				// when the caller leaves the argument out, not when it passes null.
				if (String.IsNullOrWhiteSpace(OrderBy))
				{
					OrderBy = "ModifiedDate";
				}
				if (String.IsNullOrWhiteSpace(SearchText))
				{
					SearchText = string.Empty;
				}
				int TotalCount = 0;
				// This is true for every input except the literal text "null". An empty search
				// still matches every title because Contains("") is true. With "null", each title
				// is compared with itself, which also matches all rows. A search of "Gift" is
				// lowered to "gift" and matches "Gift Wrap".
				bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";
				// All matching valid rows are counted before paging, so the returned total does
				// not depend on PageNumber or PageSize.
				TotalCount = await _context.AddOnCategories.Where(p => p.AddOnCategoryTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.AddOnCategoryTitle.ToLower()) && p.IsValid == true).CountAsync();
				// The column name and direction are passed to the OrderBy extension. Page 3 with
				// size 10 skips 20 rows and takes up to 10. This filter must stay the same as the
				// count query above, or the total and the page will disagree.
				var json = (await _context.AddOnCategories.Where(p => p.IsValid == true && p.AddOnCategoryTitle.ToLower().Contains(hasSearchText ? SearchText.ToLower() : p.AddOnCategoryTitle.ToLower())).AsQueryable().OrderBy(OrderBy, OrderDir).Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling();
				return new Tuple<string, int>(json, TotalCount);
			}
			catch (Exception)
			{

				throw;
			}

		}
	}
}
