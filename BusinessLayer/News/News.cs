/*
 * Declares news operations on the News model. It covers add, update and delete, lookups by id or
 * URL, multi-URL file mapping, an industry lookup by parent id, two paged queries and a
 * latest-items list built from a current item.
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

namespace BusinessLayer.News
{
    public interface INews
    {
        Task<string> Add(ModelLayer.DatabaseModels.News News, long LoginUserId);
        Task<string> GetDataById(long NewsId);
        Task<string> Update(ModelLayer.DatabaseModels.News News, long LoginUserId);
        Task<string> Delete(long NewsId, long LoginUserId);
        Task<Tuple<string, int>> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> GetNewsDataByUrl(string Url);
        void MapFileUrl(long NewsId, List<Tuple<string, string>> FileUrlData);
        Task<string> GetNewsDataById(long NewsId);
        /// <summary>
        /// Synchronous, unlike the rest of the interface, and takes IndustryId as long.
        /// </summary>
        string GetIndustryByParentId(long IndustryId);
        /// <summary>
        /// An overload of GetNewsData told apart by a leading int Industry; GetNewsLatestList also
        /// takes industry as int.
        /// </summary>
        Task<Tuple<string, int>> GetNewsData(int Industry, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Needs the current item's id, industry and CreatedDate together.
        /// </summary>
        Task<string> GetNewsLatestList(long currentItemId, int industry, DateTime currentItemCreatedDate);
        Task<string> List();
    }
}
