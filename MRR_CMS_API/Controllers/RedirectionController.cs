/*
 * Serves the redirection entries under api/Redirection: list, add, update, lookup by id or by URL,
 * delete, and a paged search, each delegated to IRedirection. Every action except the paged search
 * returns the service's string as-is with a JSON content type. The paged search wraps the
 * service's tuple in an object, which the Newtonsoft formatter serializes.
 */
using System.Threading.Tasks;
using BusinessLayer.Redirection;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RedirectionController : ControllerBase
    {
        private readonly IRedirection _redirection;
        public RedirectionController(IRedirection redirection) { _redirection = redirection; }

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _redirection.List(), "application/json");

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Redirection redirection)
            => Content(await _redirection.Add(redirection), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Redirection redirection)
            => Content(await _redirection.Update(redirection), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _redirection.GetDataById(Id), "application/json");

        /// <summary>
        /// url is read from the query string, so callers must URL-encode it; for example /old?a=1
        /// is sent as url=%2Fold%3Fa%3D1.
        /// </summary>
        [HttpGet("GetDataByUrl")]
        public async Task<IActionResult> GetDataByUrl(string url)
            => Content(await _redirection.GetDataByUrl(url), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id)
            => Content(await _redirection.Delete(Id), "application/json");

        [HttpGet("GetRedirectionData")]
        public async Task<IActionResult> GetRedirectionData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _redirection.GetRedirectionData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            // Item1 becomes Data and Item2 becomes TotalCount, so the response carries one page of
            // rows with the total count beside it.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
