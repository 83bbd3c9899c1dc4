/*
 * Declares category operations, mostly synchronous. It covers add, update, delete, lookup by id or
 * by parent id, lists for a multiselect and other views, client-category mappings, an industries
 * list and file URL mapping.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace BusinessLayer.Categories
{
    public interface ICategories
    {
        string AddCategory(Category category, long LoginUserID);
        Task<string> GetClientCategoryMapping(long CategoryId);
        /// <summary>
        /// Takes a CategoryId and ClientId pair together with an IsSelected flag.
        /// </summary>
        Task<string> AddClientCategoryMapping(long CategoryId, long ClientId, bool IsSelected);
        string UpdateCategory(Category category, long LoginUserID);
        string GetCategoryById(long CategoryId);
        string GetAllCategoriesformultiselect();
        string GetCategoryByParentId(long ParentId);
        string DeleteCategory(long LoginUserID, long CategoryId);
        Task<Tuple<string, int>> GetCategroryData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        string ListOfCategory();
        string GetCategoryListData();
        Task<string> IndustriesList();
        /// <summary>
        /// Unlike the void MapFileUrl members elsewhere, this returns a string, and it takes a list
        /// of string pairs so several URLs map at once.
        /// </summary>
        string MapCategoryFileUrl(long CategoryId, List<Tuple<string, string>> FileUrlData);

    }
}
