/*
 * Declares capex operations: listing, a paged query, report lookups by search text, by URL and
 * category by report title, and adding a CapexCalculate model.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;

namespace BusinessLayer.CapexCalculate
{
    public interface ICapexCalculate
    {
        Task<string> ListOfCapex();
        Task<Tuple<string, int>> GetCapexData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> GetCapexSearchedReports(string searchText);
        Task<string> GetCapexReportByUrl(string searchText);
        Task<string> GetCapexReportCategory(string reportTitle);
        /// <summary>
        /// Unlike most Add members in these interfaces, takes no LoginUserId.
        /// </summary>
        Task<string> AddCapex(ModelLayer.DatabaseModels.CapexCalculate capexModel);
    }
}
