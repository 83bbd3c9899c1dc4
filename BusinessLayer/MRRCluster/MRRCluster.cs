/*
 * Declares cluster operations. Clusters carry a name, a MappingData string and an IsActive flag,
 * with lookup, mapping-data lookup, deletion, update and listing around them.
 */
using DataLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;

namespace BusinessLayer.MRRCluster
{
    public interface IMRRCluster
    {
        Task<string> Add(string ClusterName, string MappingData, bool IsActive, long registrationID);
        Task<string> GetDataById(long Id);
        Task<string> Delete(long Id, long LoginUserId);
        /// <summary>
        /// Receives both a cluster model and the same values as separate arguments, with
        /// registrationID and LoginUserId both present.
        /// </summary>
        Task<string> Update(ModelLayer.DatabaseModels.MRRCluster mRRCluster, long Id, string ClusterName, string MappingData, bool IsActive, long registrationID, long LoginUserId);
        Task<string> List();
        Task<string> GetMappingDataById(long Id);
    }
}
