/*
 * Each method returns a message paired with the total number of reports matching the status and
 * report type. A non-empty search text also requires a substring match in any of six text columns.
 * The total is counted with a LINQ filter, while the listing page comes from a stored procedure
 * and is returned as JSON in the message.
 */
using BusinessLayer.Common;
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        public async Task<Tuple<string, int>> GetMRRReportsListCount(int Status, string searchText, string ReportType)
        {
            // Null and empty search both turn the text filter off, but whitespace still counts as
            // search text.
            bool hasSearchText = !string.IsNullOrEmpty(searchText) ? true : false;
            int TotalCount = 0;

            // When hasSearchText is false the first operand is simply true, so only Status and
            // ReportType narrow the count. For example, the search "ab" matches a row whose Vendor
            // contains "ab".
            TotalCount = await unitOfWork.GetRepositoryAsync<ModelLayer.DatabaseModels.MRRReports>().CountAsync(x => (hasSearchText == false ? 1 == 1 : (EF.Functions.Like(x.ModifiedByUserName, "%" + searchText + "%") || EF.Functions.Like(x.ItemName, "%" + searchText + "%") || EF.Functions.Like(x.ItemCode, "%" + searchText + "%") || EF.Functions.Like(x.ItemClass, "%" + searchText + "%") || EF.Functions.Like(x.AssetSerial, "%" + searchText + "%") || EF.Functions.Like(x.Vendor, "%" + searchText + "%"))) && x.Status == Status && x.ReportType == ReportType);

            // A zero count yields the no-data alert; otherwise the message is empty, and callers
            // read the count.
            string Message = TotalCount == 0 ? Alerts.NoDataFound : "";
            return new Tuple<string, int>(Message, TotalCount);
        }

        public async Task<Tuple<string, int>> GetMRRReportsList(int Status, string ReportType, string SearchText, string OrderBy, string OrderDir, int PageNumber, int PageSize)
        {
            bool hasSearchText = !string.IsNullOrEmpty(SearchText) ? true : false;
            List<MRRReportsListData> MRRReportsListData = new List<MRRReportsListData>();
            string Message = string.Empty;
            int TotalCount = 0;

            // The total uses the same predicate as GetMRRReportsListCount and is counted before
            // paging, so it is the full match count rather than the size of the page.
            TotalCount = await unitOfWork.GetRepositoryAsync<ModelLayer.DatabaseModels.MRRReports>().CountAsync(x => (hasSearchText == false ? 1 == 1 : (EF.Functions.Like(x.ModifiedByUserName, "%" + SearchText + "%") || EF.Functions.Like(x.ItemName, "%" + SearchText + "%") || EF.Functions.Like(x.ItemCode, "%" + SearchText + "%") || EF.Functions.Like(x.ItemClass, "%" + SearchText + "%") || EF.Functions.Like(x.AssetSerial, "%" + SearchText + "%") || EF.Functions.Like(x.Vendor, "%" + SearchText + "%"))) && x.Status == Status && x.ReportType == ReportType);

            // The search text is passed unchanged, including null or empty, and ordering and
            // paging are left to the procedure.
            MRRReportsListData = await unitOfWork.GetRepositoryAsync<MRRReportsListData>().GetManyAsync(StoreProcedures.MRR_RuleGetMRRReportsList, Status, SearchText, ReportType, OrderBy, OrderDir, PageNumber, PageSize);

            // A zero total replaces the JSON with the alert even if the procedure returned rows;
            // the anonymous projection decides which fields and names the JSON exposes.
            Message = TotalCount == 0 ? Alerts.NoDataFound : JsonConvert.SerializeObject(MRRReportsListData.Select(x => new { x.Id, x.AssetSerial, x.Status, x.CreatedDate, x.AssetWebPage, x.AssetVendorPartNumber, x.AssetXPartNumber, x.CreatedByUserName, x.CreatedByRoleName, x.ModifiedDate, x.AssetMSGCode, x.ItemCode, x.ItemId, x.ItemName, x.Quantity, x.Reason, x.AssetClassCodeId, x.AssetClassCode, x.AssetClassId, x.AssetHierarchyId, x.ItemAssetId, x.AssetNumber, x.AssetId, x.PictureId, x.CategoryId, x.SubCategoryId, x.VendorId, x.CreatedById, x.ModifiedById, x.IsDeleted, x.ItemClass, x.ItemGroup, x.LocationId, x.PrimaryCode, x.Vendor, x.RuleInfo }));

            return new Tuple<string, int>(Message, TotalCount);
        }
    }
}
