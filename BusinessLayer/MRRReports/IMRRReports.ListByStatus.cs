/*
 * Declares two status and report-type filtered MRR report queries, one returning a count and one a
 * page, each paired with a message.
 */
using System;
using System.Threading.Tasks;

namespace BusinessLayer.MRRReports
{
    public partial interface IMRRReports
    {
        Task<Tuple<string, int>> GetMRRReportsListCount(int Status, string searchText, string ReportType);

        Task<Tuple<string, int>> GetMRRReportsList(int Status, string ReportType, string SearchText, string OrderBy, string OrderDir, int PageNumber, int PageSize);
    }
}
