/*
 * Exposes blog operations at api/Blogs through IBlogs, sending the service's JSON strings straight
 * back. Besides add, read, update and delete, it offers a lookup by URL, a dropdown list and two
 * paged searches. The two paged searches, GetBlogData and GetBlogDataForFrontend, share the same
 * paging parameters and response shape. MapFileUrl uploads a form file to AWS storage and stores
 * its URL in a blog field named by the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.Blogs;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BlogsController : ControllerBase
    {
        private readonly IBlogs _blogs;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public BlogsController(IBlogs blogs, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _blogs = blogs; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Blogs blogs, long LoginUserId)
            => Content(await _blogs.Add(blogs, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long BlogId)
            => Content(await _blogs.GetDataById(BlogId), "application/json");

        /// <summary>
        /// Url is read from the query string, so the client must URL-encode it; otherwise
        /// characters such as &amp; or # in the value would cut it short.
        /// </summary>
        [HttpGet("GetURLMappingByUrl")]
        public async Task<IActionResult> GetURLMappingByUrl(string Url)
            => Content(await _blogs.GetURLMappingByUrl(Url), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long BlogId, long LoginUserId)
            => Content(await _blogs.Delete(BlogId, LoginUserId), "application/json");

        [HttpGet("GetBlogsDataById")]
        public async Task<IActionResult> GetBlogsDataById(long BlogID)
            => Content(await _blogs.GetBlogsDataById(BlogID), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Blogs blogs, long LoginUserId)
            => Content(await _blogs.Update(blogs, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _blogs.List(), "application/json");

        [HttpGet("GetBlogsDropdown")]
        public async Task<IActionResult> GetBlogsDropdown()
            => Content(await _blogs.GetBlogsDropdown(), "application/json");

        [HttpGet("GetBlogData")]
        public async Task<IActionResult> GetBlogData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _blogs.GetBlogData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetBlogDataForFrontend")]
        public async Task<IActionResult> GetBlogDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            // Takes the same parameters and returns the same Data/TotalCount shape as GetBlogData,
            // but its rows come from a separate service method.
            var result = await _blogs.GetBlogDataForFrontend(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long BlogId, string fieldName)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "blogs");
            // The service takes a list of (field name, URL) pairs, and this endpoint always sends
            // exactly one pair, naming the field the caller supplied.
            _blogs.MapFileUrl(BlogId, new List<Tuple<string, string>> { Tuple.Create(fieldName, url) });
            return Ok(url);
        }
    }
}
