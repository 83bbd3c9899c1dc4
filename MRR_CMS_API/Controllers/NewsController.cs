/*
 * Manages news items under api/News: create, read, update and delete, lookups by URL or id,
 * industry listings, a latest-items list and file upload. Actions pass their arguments to INews
 * and return its string as raw application/json, while the two paged actions wrap a returned pair
 * as Data and TotalCount. The upload action sends the file through UploadToAWS with the injected
 * options and stores the URL under a caller-named field of one news item.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.News;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class NewsController : ControllerBase
    {
        private readonly INews _news;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public NewsController(INews news, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _news = news; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.News News, long LoginUserId)
            => Content(await _news.Add(News, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long NewsId)
            => Content(await _news.GetDataById(NewsId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.News News, long LoginUserId)
            => Content(await _news.Update(News, LoginUserId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long NewsId, long LoginUserId)
            => Content(await _news.Delete(NewsId, LoginUserId), "application/json");

        [HttpGet("GetNewsData")]
        public async Task<IActionResult> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _news.GetNewsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetNewsDataByUrl")]
        public async Task<IActionResult> GetNewsDataByUrl(string Url)
            => Content(await _news.GetNewsDataByUrl(Url), "application/json");

        [HttpGet("GetNewsDataById")]
        public async Task<IActionResult> GetNewsDataById(long NewsId)
            => Content(await _news.GetNewsDataById(NewsId), "application/json");

        /// <summary>
        /// This read is synchronous because the service returns a plain string for the given id, so
        /// there is nothing to await.
        /// </summary>
        [HttpGet("GetIndustryByParentId")]
        public IActionResult GetIndustryByParentId(long IndustryId)
            => Content(_news.GetIndustryByParentId(IndustryId), "application/json");

        // The overload with an industry (its own route: two actions cannot share one).
        [HttpGet("GetNewsDataByIndustry")]
        public async Task<IActionResult> GetNewsData(int Industry, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            // Industry, an int, comes first in the call, which selects INews's other GetNewsData
            // overload. An omitted Industry binds as 0.
            var result = await _news.GetNewsData(Industry, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// currentItemCreatedDate is parsed from the query string. An omitted value binds as
        /// DateTime.MinValue and is forwarded as such.
        /// </summary>
        [HttpGet("GetNewsLatestList")]
        public async Task<IActionResult> GetNewsLatestList(long currentItemId, int industry, DateTime currentItemCreatedDate)
            => Content(await _news.GetNewsLatestList(currentItemId, industry, currentItemCreatedDate), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _news.List(), "application/json");

        /// <summary>
        /// fieldName says which field of the news item receives the URL; it is not checked here.
        /// </summary>
        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long NewsId, string fieldName)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "news");
            // The service takes a list of field/URL pairs, and this action always sends exactly
            // one: fieldName F and uploaded URL U become the list [(F, U)].
            _news.MapFileUrl(NewsId, new List<Tuple<string, string>> { Tuple.Create(fieldName, url) });
            return Ok(url);
        }
    }
}
