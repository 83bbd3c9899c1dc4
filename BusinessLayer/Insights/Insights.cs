/*
 * Declares insight operations on the Insights model. It covers add, update and delete, lookups by
 * id or URL, paged queries overall or within a CategoryId, a past-items list, a client list and
 * multi-URL file mapping.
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

namespace BusinessLayer.Insights
{
    public interface IInsights
    {
        Task<string> Add(ModelLayer.DatabaseModels.Insights Insight, long LoginUserId);
        Task<string> GetDataById(long InsightId);
        Task<string> Delete(long InsightId, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.Insights Insights, long LoginUserId);
        Task<Tuple<string, int>> GetInsightsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Adds a leading CategoryId to the usual search and paging arguments.
        /// </summary>
        Task<Tuple<string,int>> GetInsightsDataByCategoryId(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> GetInsightsDataById(long InsightId);
        Task<string> GetInsightDataByUrl(string Url);
        /// <summary>
        /// Needs the current item's id, CategoryId and CreatedDate together, so all three come from
        /// the same item.
        /// </summary>
        Task<string> GetInsightPastList(long currentItemId, long CategoryId, DateTime currentItemCreatedDate);
        Task<string> GetOurClientList();
        Task<string> List();
        /// <summary>
        /// Takes a list of string pairs, so several URLs map to one insight in a single call.
        /// </summary>
        void MapFileUrl(long InsightId, List<Tuple<string, string>> FileUrlData);
    }
}
