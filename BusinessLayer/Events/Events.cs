/*
 * Declares event operations keyed by EventsId. Add and Update take the Events model with
 * LoginUserId, alongside lookup, deletion, list, a paged query and file URL mapping.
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

namespace BusinessLayer.Events
{
    public interface IEvents
    {
        Task<string> Add(ModelLayer.DatabaseModels.Events events, long LoginUserId);
        Task<string> GetDataById(long EventsId);
        /// <summary>
        /// Takes EventsId before LoginUserId, both long.
        /// </summary>
        Task<string> Delete(long EventsId, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.Events events, long LoginUserId);
        Task<string> List();
        Task<Tuple<string, int>> GetEventsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        void MapFileUrl(long EventsId, string FileUrl);
    }
}
