/*
 * Declares operations on placeholder Text and Value pairs: add, update, lookup by id, deletion,
 * list and a paged query.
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

namespace BusinessLayer.Placeholders
{
    public interface IPlaceholder
    {
        Task<Tuple<string, int>> GetPlaceholderData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> Add(string Text, string Value, long LoginUserId);
        /// <summary>
        /// Text and Value are both strings and come in the same order as in Add, after
        /// PlaceholderId.
        /// </summary>
        Task<string> Update(long PlaceholderId, string Text, string Value, long LoginUserId);
        /// <summary>
        /// Synchronous, unlike the other members.
        /// </summary>
        string GetPlaceholderById(long Id);
        Task<string> Delete(long Id, long LoginUserId);
        Task<string> List();
    }
}
