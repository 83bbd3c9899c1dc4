/*
 * Declares the contract for add-on subcategories. It covers create, update, fetch by id, delete
 * and list, plus attaching a file URL and a searchable, paged, sortable query that returns a
 * string paired with an int.
 */
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System;
using System.Threading.Tasks;
using System.Data.SqlClient;
using UtilityLayer;
using System.Linq.Dynamic.Core;

namespace BusinessLayer.AddOnSubCategories
{
    public interface IAddOnSubCategories
    {
        Task<string> AddAddOnSubCategory(string Title, string Description, string Price, string FileUrl, long LoginUserID, long CategoryId);
        /// <summary>
        /// Takes Id first, followed by the same six arguments as AddAddOnSubCategory in the same
        /// order.
        /// </summary>
        Task<string> UpdateAddOnSubCategory(long Id, string Title, string Description, string Price, string FileUrl, long LoginUserID, long CategoryId);
        Task<string> GetAddOnSubCategoryById(long Id);
        /// <summary>
        /// Takes LoginUserID first and Id second, the reverse of several Delete members elsewhere;
        /// both are long, so swapped arguments still compile.
        /// </summary>
        Task<string> DeleteAddOnSubCategory(long LoginUserID, long Id);
        Task<string> ListOfAddOnSubCategory();
        void MapFileUrlWithAddOnSubCategory(long Id, string FileUrl);
        Task<Tuple<string, int>> GetAddOnSubCategoryData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
