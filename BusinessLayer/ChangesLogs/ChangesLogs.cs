/*
 * Declares read access to change logs: a paged query that also takes a TableName, a lookup by Guid
 * id and a dropdown source.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;

namespace BusinessLayer.ChangesLogs
{
    public interface IChangesLogs
    {
        Task<Tuple<string, int>> GetChangesLogsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir,string TableName);
        Task<string> GetChangeLogDetailById(Guid id);
        Task<string> GetChangeLogForDropDown();
    }
}
