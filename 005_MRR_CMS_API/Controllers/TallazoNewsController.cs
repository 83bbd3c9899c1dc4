using System.Threading.Tasks;
using BusinessLayer.TallazoNews;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class TallazoNewsController : ControllerBase
    {
        private readonly ITallazoNews _tallazoNews;
        public TallazoNewsController(ITallazoNews tallazoNews) { _tallazoNews = tallazoNews; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId)
            => Content(await _tallazoNews.Add(tallazoNews, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long TallazoNewsId)
            => Content(await _tallazoNews.GetDataById(TallazoNewsId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long TallazoNewsId, long LoginUserId)
            => Content(await _tallazoNews.Delete(TallazoNewsId, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.TallazoNews tallazoNews, long LoginUserId)
            => Content(await _tallazoNews.Update(tallazoNews, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _tallazoNews.List(), "application/json");

        [HttpGet("GetNewsData")]
        public async Task<IActionResult> GetNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _tallazoNews.GetNewsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetTallazoNewsData")]
        public async Task<IActionResult> GetTallazoNewsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _tallazoNews.GetTallazoNewsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
