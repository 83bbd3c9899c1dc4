/*
 * Reads and adds SEO data for static pages under api/StaticSEOPage. The page id comes from the
 * query, or the StaticSEO entry from the JSON body, and goes to IStaticSEOPage; the service's
 * string is returned as JSON.
 */
using System.Threading.Tasks;
using BusinessLayer.StaticSEOPage;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class StaticSEOPageController : ControllerBase
    {
        private readonly IStaticSEOPage _staticSEOPage;
        public StaticSEOPageController(IStaticSEOPage staticSEOPage) { _staticSEOPage = staticSEOPage; }

        [HttpGet("GetSEODataById")]
        public async Task<IActionResult> GetSEODataById(long PageId)
            => Content(await _staticSEOPage.GetSEODataById(PageId), "application/json");

        [HttpPost("AddStaticPageSEO")]
        public async Task<IActionResult> AddStaticPageSEO([FromBody] ModelLayer.DatabaseModels.StaticSEO staticSEO)
            => Content(await _staticSEOPage.AddStaticPageSEO(staticSEO), "application/json");
    }
}
