/*
 * Looks up one MRRReports row by ReportId in three ways and returns the outcome as a JSON string
 * built from the shared ResponseMessage object. The list lookup returns the report's id and title.
 * The edit lookup parses the report's HTML Description into heading and list segments and pairs
 * them with the valid segment data types. The segment lookup returns the valid segmentation
 * mappings stored for the report. Each call overwrites IsSuccess and either Data or ErrorMessage
 * on ResponseMessage before serializing it, so that object's state is shared between calls.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;
using UtilityLayer;
using UtilityLayer.StaticMessages;
using ModelLayer.UtilityModel;
using System.Linq.Expressions;
using Newtonsoft.Json.Linq;
using HtmlAgilityPack;
using static ModelLayer.UtilityModel.OrganizationModel;

namespace BusinessLayer.MRRReports
{
    public partial class MRRReportService : IMRRReports
    {
        public async Task<string> GetMRRReportListData(long Id)
        {
            try
            {
                string response;
                // The anonymous projection and AsNoTracking mean only these columns are read and
                // no entity is tracked by the context.
                var report = await _context.MRRReports.AsNoTracking().Where(p => p.ReportId == Id).Select(p => new { p.ReportId, p.Description, p.Title }).FirstOrDefaultAsync();
                if (report != null)
                {
                    var model = new ReportDataBindingModel
                    {
                        ReportId = report.ReportId,
                        ReportTitle = report.Title,
                    };
                    ResponseMessage.IsSuccess = true;
                    // Data holds an already serialized JSON string, so the outer serialization
                    // below embeds it as an escaped string and callers must parse the payload
                    // twice.
                    ResponseMessage.Data = JsonConvert.SerializeObject(model, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    // The "@Type" placeholder in the shared not-found template is filled with the
                    // report label.
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
                response = JsonConvert.SerializeObject(ResponseMessage);
                return response;
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so the method behaves as if
                // it had no try block.
                throw;
            }
        }

        public async Task<string> GetMRRReportEditData(long Id)
        {
            try
            {
                string response;
                var report = await _context.MRRReports.AsNoTracking().Where(p => p.ReportId == Id).Select(p => new { p.ReportId, p.Description }).FirstOrDefaultAsync();
                if (report != null)
                {
                    HtmlDocument htmlDoc = new HtmlDocument();
                    htmlDoc.LoadHtml(report.Description);
                    // The XPath picks every paragraph with a strong child as a segment heading;
                    // SelectNodes returns null when nothing matches, so an empty collection stands
                    // in and yields no segments.
                    IEnumerable<HtmlNode> reportTableSegments = htmlDoc.DocumentNode.SelectNodes("//p[strong]") ?? new HtmlNodeCollection(null);
                    List<SegmentModel> data = new List<SegmentModel>();

                    // Looks two siblings ahead because the first sibling is normally the
                    // whitespace text between tags. A list is used only when that node is a ul and
                    // the node right after the ul is not a p element; otherwise ListData is empty.
                    // The list text is split on ", ", e.g. "North America, Europe" gives two
                    // items. Non-breaking spaces (char 160) become plain spaces before trimming,
                    // and any segment with a blank heading or no items is dropped.
                    data = reportTableSegments.Select(s => new SegmentModel
                    {
                        Heading = HtmlUtilities.GetNodeInnerText(s.InnerText).Replace(((char)160), ' ').Trim(),
                        ListData = (!(s.NextSibling?.NextSibling?.Name.Equals("ul", StringComparison.OrdinalIgnoreCase) ?? false) ||
                                    (s.NextSibling.NextSibling.NextSibling?.Name.Equals("p", StringComparison.Ordinal) ?? false) ? "" :
                                    CommonFunction.GetUnorderedListData(s.NextSibling.NextSibling)).Split(", ", StringSplitOptions.RemoveEmptyEntries),
                    }).Where(s => !string.IsNullOrWhiteSpace(s.Heading) && s.ListData.Any()).ToList();

                    // The segment data type options are loaded synchronously with ToList and
                    // include only valid types, mapped to Value and Text.
                    var model = new ReportMapSegmentModel
                    {
                        ReportId = report.ReportId,
                        SegmentDataList = data,
                        SegmentDataTypeList = _context.SegmentDataTypes.Where(p => p.IsValid).Select(p => new TextValueBindingModel { Value = p.SegmentDataId, Text = p.SegmentDataName }).ToList()
                    };
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(model, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
                response = JsonConvert.SerializeObject(ResponseMessage);
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> GetMRRReportSegmentData(long Id)
        {
            try
            {
                var report = await _context.MRRReports.AsNoTracking().Where(p => p.ReportId == Id).Select(p => new { p.ReportId, p.Description, p.Title }).FirstOrDefaultAsync();
                if (report != null)
                {
                    // Include loads each mapping's SegmentDataType so its fields appear in the
                    // JSON. This query is tracked, and ReferenceLoopHandling.Ignore below drops
                    // any reference loop the navigation forms.
                    var segmentationDataValueList = await _context.NewReportSegmentationDataMapping.Include(p => p.SegmentDataType).Where(p => p.IsValid && p.ReportId == report.ReportId).ToListAsync();
                    var model = new ReportSegmentModel
                    {
                        ReportId = report.ReportId,
                        ReportTitle = report.Title,
                        SegmentationDataValueList = segmentationDataValueList,
                    };
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(model, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "CYBEDOR Reports");
                }
                // The shared ResponseMessage is serialized whether the report was found or not;
                // IsSuccess tells the two cases apart.
                var response = JsonConvert.SerializeObject(ResponseMessage);
                return response;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
