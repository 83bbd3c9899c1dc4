/*
 * Declares logging for an Excel import. Add takes a name and registrationId, while Update and
 * AddDetailLog are keyed by ExcelId.
 */
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using UtilityLayer;
namespace BusinessLayer.ExcelLog
{
    public interface IExcelLog
    {
        Task<string> Add(string name, long registrationId);
        /// <summary>
        /// CompleteDate is nullable, so a log can be updated before it has a completion time.
        /// </summary>
        Task<string> Update(long ExcelId, int ExcelTotalRecords, int RecordsSkipped, int RecordsInserted, DateTime? CompleteDate);
        Task<string> AddDetailLog(long ExcelId, string ItemName, string ItemCode, string Remark);
    }
}
