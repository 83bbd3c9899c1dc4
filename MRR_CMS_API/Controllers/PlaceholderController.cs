/*
 * Manages text/value placeholder pairs under api/Placeholder, with a paged listing, add, update,
 * lookup, delete and a full list, each forwarded to IPlaceholder. String results go out as raw
 * application/json, while GetPlaceholderData wraps the returned pair as Data and TotalCount.
 */
using System.Threading.Tasks;
using BusinessLayer.Placeholders;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PlaceholderController : ControllerBase
    {
        private readonly IPlaceholder _placeholder;
        public PlaceholderController(IPlaceholder placeholder) { _placeholder = placeholder; }

        [HttpGet("GetPlaceholderData")]
        public async Task<IActionResult> GetPlaceholderData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _placeholder.GetPlaceholderData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Text and Value both come from the query string, so reserved characters in them must be
        /// URL-encoded by the caller.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add(string Text, string Value, long LoginUserId)
            => Content(await _placeholder.Add(Text, Value, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update(long PlaceholderId, string Text, string Value, long LoginUserId)
            => Content(await _placeholder.Update(PlaceholderId, Text, Value, LoginUserId), "application/json");

        /// <summary>
        /// Synchronous: the service returns the string directly, so there is nothing to await.
        /// </summary>
        [HttpGet("GetPlaceholderById")]
        public IActionResult GetPlaceholderById(long Id)
            => Content(_placeholder.GetPlaceholderById(Id), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _placeholder.Delete(Id, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _placeholder.List(), "application/json");
    }
}
