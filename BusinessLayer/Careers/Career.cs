/*
 * Declares career operations built from plain Name, Location and Description strings rather than a
 * model, plus a country list.
 */
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using System.Linq.Dynamic.Core;
using Microsoft.Extensions.Options;

namespace BusinessLayer.Careers
{
    public interface ICareers
    {
        Task<string> Add(string Name, string Location, string Description, long LoginUserId);
        Task<string> List();
        Task<string> GetCountryDataList();
        Task<string> GetDataById(long CareerID);
        Task<string> Delete(long CareerID, long LoginUserId);
        /// <summary>
        /// Takes CareerID first, then the same three strings as Add in the same order, then
        /// LoginUserId.
        /// </summary>
        Task<string> Update(long CareerID, string Name, string Location, string Description, long LoginUserId);
    }
}
