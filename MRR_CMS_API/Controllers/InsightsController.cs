/*
 * Serves insight articles under api/Insights through IInsights. It offers create, update and
 * delete; paged lists overall and per category; lookups by id and by URL; a list of earlier items
 * relative to a given one; a client list; and an upload that records a file URL in a named field.
 * Strings from the service are returned as JSON, and paged results are wrapped as Data and
 * TotalCount.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.Insights;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class InsightsController : ControllerBase
    {
        private readonly IInsights _insights;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public InsightsController(IInsights insights, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _insights = insights; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// Add names its body parameter Insight and Update names it Insights. The name matters only
        /// inside each method, since both bind from the JSON body.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Insights Insight, long LoginUserId)
            => Content(await _insights.Add(Insight, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long InsightId)
            => Content(await _insights.GetDataById(InsightId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long InsightId, long LoginUserId)
            => Content(await _insights.Delete(InsightId, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Insights Insights, long LoginUserId)
            => Content(await _insights.Update(Insights, LoginUserId), "application/json");

        [HttpGet("GetInsightsData")]
        public async Task<IActionResult> GetInsightsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _insights.GetInsightsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// This works like GetInsightsData with CategoryId passed first, so the page and total
        /// count the service returns are narrowed by that category.
        /// </summary>
        [HttpGet("GetInsightsDataByCategoryId")]
        public async Task<IActionResult> GetInsightsDataByCategoryId(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _insights.GetInsightsDataByCategoryId(CategoryId, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// The parameter is named BlogID, and it is passed to GetInsightsDataById as the insight's
        /// id.
        /// </summary>
        [HttpGet("GetInsightsDataById")]
        public async Task<IActionResult> GetInsightsDataById(long BlogID)
            => Content(await _insights.GetInsightsDataById(BlogID), "application/json");

        [HttpGet("GetInsightDataByUrl")]
        public async Task<IActionResult> GetInsightDataByUrl(string Url)
            => Content(await _insights.GetInsightDataByUrl(Url), "application/json");

        /// <summary>
        /// currentItemId, CategoryId and currentItemCreatedDate all come from the query string. The
        /// date must parse as a DateTime, or binding fails and [ApiController] returns 400.
        /// </summary>
        [HttpGet("GetInsightPastList")]
        public async Task<IActionResult> GetInsightPastList(long currentItemId, long CategoryId, DateTime currentItemCreatedDate)
            => Content(await _insights.GetInsightPastList(currentItemId, CategoryId, currentItemCreatedDate), "application/json");

        [HttpGet("GetOurClientList")]
        public async Task<IActionResult> GetOurClientList()
            => Content(await _insights.GetOurClientList(), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _insights.List(), "application/json");

        /// <summary>
        /// fieldName and the URL are packed into a one-element list of tuples, the same shape the
        /// category upload uses. Unlike that action, the service's reply is not read before the URL
        /// is returned.
        /// </summary>
        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long InsightId, string fieldName)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "insights");
            _insights.MapFileUrl(InsightId, new List<Tuple<string, string>> { Tuple.Create(fieldName, url) });
            return Ok(url);
        }
    }
}
