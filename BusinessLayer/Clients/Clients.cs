/*
 * Declares client operations keyed by ClientID. It covers add and update on the Clients model,
 * lookup, list, deletion, file URL mapping and a paged query.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Linq.Dynamic.Core;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
namespace BusinessLayer.Clients
{
    public interface IClients
    {
        Task<string> AddClient(ModelLayer.DatabaseModels.Clients clients, long LoginUserId);
        void MapFileUrl(long ClientID, string FileUrl);
        Task<string> GetDataById(long ClientID);
        /// <summary>
        /// Its parameter is named CategoryId, not ClientID, though the method name reads as a
        /// client lookup.
        /// </summary>
        Task<string> GetClientDataById(long CategoryId);
        Task<string> ClientList();
        /// <summary>
        /// Synchronous, with LoginUserID before ClientID.
        /// </summary>
        string DeleteClient(long LoginUserID, long ClientID);
        Task<string> UpdateClient(ModelLayer.DatabaseModels.Clients clients, long LoginUserId);
        Task<Tuple<string, int>> GetClientsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
