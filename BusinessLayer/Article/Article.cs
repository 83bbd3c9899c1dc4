/*
 * Declares article operations keyed by ArticleID. Add and Update take a whole Article model plus
 * LoginUserId, alongside fetch, delete, list, a paged search and a file URL mapping.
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
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
namespace BusinessLayer.Article
{
    public interface IArticle
    {
        Task<string> Add(ModelLayer.DatabaseModels.Article article, long LoginUserId);
        Task<string> GetDataById(long ArticleID);
        /// <summary>
        /// Unlike DeleteAddOnSubCategory, the record id comes before LoginUserId here.
        /// </summary>
        Task<string> Delete(long ArticleID, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.Article article, long LoginUserId);
        Task<string> List();
        Task<Tuple<string, int>> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// Returns void, so a caller gets no task to await and no result string back.
        /// </summary>
        void MapFileUrl(long ArticleID, string FileUrl);
    }
}
