using System.Threading.Tasks;
using BusinessLayer.Blogs;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BlogsController : ControllerBase
    {
        private readonly IBlogs _blogs;
        public BlogsController(IBlogs blogs) { _blogs = blogs; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Blogs blogs, long LoginUserId)
            => Content(await _blogs.Add(blogs, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long BlogId)
            => Content(await _blogs.GetDataById(BlogId), "application/json");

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
            var result = await _blogs.GetBlogDataForFrontend(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
