/*
 * Declares blog operations: add, update, delete and fetch on the Blogs model, lookup by URL, a
 * dropdown source and two paged queries with identical parameters, one named for the frontend.
 */
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.Options;

namespace BusinessLayer.Blogs
{
    public interface IBlogs
    {
        Task<string> Add(ModelLayer.DatabaseModels.Blogs blogs, long LoginUserId);
        Task<string> GetDataById(long BlogId);
        /// <summary>
        /// Looks a blog up by its URL string rather than its numeric id.
        /// </summary>
        Task<string> GetURLMappingByUrl(string Url);
        Task<string> Delete(long BlogId, long LoginUserId);
        Task<string> GetBlogsDataById(long BlogID);
        Task<string> Update(ModelLayer.DatabaseModels.Blogs blogs, long LoginUserId);
        Task<string> List();
        Task<string> GetBlogsDropdown();
        Task<Tuple<string, int>> GetBlogData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetBlogDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);

        /// <summary>
        /// Takes a list of string pairs, so several file URLs can be attached to one blog in a
        /// single call.
        /// </summary>
        void MapFileUrl(long BlogId, List<Tuple<string, string>> FileUrlData);
    }
}
