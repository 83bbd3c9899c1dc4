/*
 * Declares operations on the TallazoNews model: add, update, lookup, deletion, list, file URL
 * mapping and two paged queries.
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
using System.Linq.Dynamic.Core;

namespace BusinessLayer.TallazoNews
{
    public interface ITallazoNews
    {
        Task<string> Add(ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId);
        Task<string> GetDataById(long TallazoNewsId);
        /// <summary>
        /// Takes TallazoNewsId before LoginUserId.
        /// </summary>
        Task<string> Delete(long TallazoNewsId, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId);
        Task<string> List();
        /// <summary>
        /// GetNewsData and GetTallazoNewsData share the same parameters, so only the name chooses
        /// between them.
        /// </summary>
        Task<Tuple<string, int>> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);

        void MapFileUrl(long TallazoNewsId, string FileUrl);
        Task<Tuple<string, int>> GetTallazoNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
