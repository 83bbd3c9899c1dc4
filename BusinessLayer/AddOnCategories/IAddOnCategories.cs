/*
 * Declares the add-on category operations: add, rename, soft-delete, fetch by id and list, each
 * returning a JSON response string, plus a paged search that returns JSON and a total count.
 */
using System;
using System.Threading.Tasks;

namespace BusinessLayer.AddOnCategories
{
    public interface IAddOnCategories
    {
        string AddAddOnCategory(string Title, long LoginUserID);
        string UpdateAddOnCategory(long Id, string Title, long LoginUserID);
        string GetAddOnCategoryById(long Id);
        string DeleteAddOnCategory(long LoginUserID, long Id);
        string ListOfAddOnCategory();
        Task<Tuple<string, int>> GetAddOnCategoriesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
