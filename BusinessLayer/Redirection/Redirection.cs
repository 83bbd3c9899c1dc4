/*
 * Declares URL redirection records: add and update on the Redirection model, lookups by id or URL,
 * deletion, list and a paged query.
 */
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;
using DataLayer;

namespace BusinessLayer.Redirection
{
    public interface IRedirection
    {
        Task<string> List();
        /// <summary>
        /// No member of this interface takes a LoginUserId.
        /// </summary>
        Task<string> Add(ModelLayer.DatabaseModels.Redirection redirection);
        Task<string> Update(ModelLayer.DatabaseModels.Redirection redirection);
        Task<string> GetDataById(long Id);
        Task<string> GetDataByUrl(string url);
        Task<string> Delete(long Id);
        Task<Tuple<string, int>> GetRedirectionData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
