/*
 * Declares license operations on the License model. It also lists licenses mapped to a cluster and
 * add-on mappings, and sets one add-on and license mapping at a time.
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

namespace BusinessLayer.MRRLicense
{
    public interface IMRRLicense
    {
        Task<string> Add(ModelLayer.DatabaseModels.License license, long LoginUserId);
        Task<string> GetDataById(long Id);
        Task<string> Delete(long Id, long LoginUserId);
        Task<string> Update(ModelLayer.DatabaseModels.License license, long LoginUserId);
        Task<string> List();
        Task<string> MappedLicenseList(long clusterId);
        Task<string> AddOnMappingList(long Id);
        /// <summary>
        /// FirstField and SecondField are both long, so the names alone don't show which is which,
        /// and a swapped pair still compiles.
        /// </summary>
        Task<string> MappingOfAddonAndLicense(long FirstField, long SecondField, bool IsSelected);
    }
}
