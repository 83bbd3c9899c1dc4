/*
 * Provides add, update, list, lookup by id, delete and a paged search for site map entries under
 * api/SiteMap, all delegated to the ISiteMap service. Entries come in as JSON bodies, while ids
 * and search settings come from the query string.
 */
using System.Threading.Tasks;
using BusinessLayer.SiteMap;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class SiteMapController : ControllerBase
    {
        private readonly ISiteMap _siteMap;
        public SiteMapController(ISiteMap siteMap) { _siteMap = siteMap; }

        [HttpPost("AddSiteMap")]
        public async Task<IActionResult> AddSiteMap([FromBody] ModelLayer.DatabaseModels.SiteMap siteMap)
            => Content(await _siteMap.AddSiteMap(siteMap), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.SiteMap siteMap)
            => Content(await _siteMap.Update(siteMap), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _siteMap.List(), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _siteMap.GetDataById(Id), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id)
            => Content(await _siteMap.Delete(Id), "application/json");

        [HttpGet("GetSiteMapData")]
        public async Task<IActionResult> GetSiteMapData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _siteMap.GetSiteMapData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            // Unlike the other actions, this one returns an object, so Data and TotalCount are
            // serialized by the Newtonsoft formatter registered in Program rather than passed
            // through as a string.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
