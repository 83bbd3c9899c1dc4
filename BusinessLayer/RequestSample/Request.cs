/*
 * Declares one operation that records a sample request for a ReportId from contact fields, with an
 * int RequestType.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System.Linq.Dynamic.Core;

namespace BusinessLayer.RequestSample
{
    public interface IRequestSemple
    {
        /// <summary>
        /// Eight strings come first in fixed order, so swapping two still compiles.
        /// </summary>
        Task<string> Add(string FName, string LName, string Email, string Country, string Phone, string Title, string Company, string Description, long ReportId, int RequestType);
    }
}
