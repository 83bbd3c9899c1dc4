/*
 * Declares a contract for service records that mixes async and synchronous members; add, update
 * and delete also take the acting user's ID.
 */
using ModelLayer.DatabaseModels;
using System;
using System.Threading.Tasks;

namespace BusinessLayer.Services
{
    public interface IServices
    {
        Task<string> AddService(ModelLayer.DatabaseModels.Services Services, long LoginUserID);
        Task<string> UpdateService(ModelLayer.DatabaseModels.Services Services, long LoginUserID);
        Task<string> GetServiceById(long ServiceId);
        string GetServiceByParentId(long ParentId);
        string DeleteService(long LoginUserID, long ServiceId);
        string ListOfService();
        void MapFileUrl(long ServiceId, string FileUrl);
        /// <summary>
        /// Takes search, paging and sort values, and yields a string paired with an int.
        /// </summary>
        Task<Tuple<string, int>> GetServicesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
    }
}
