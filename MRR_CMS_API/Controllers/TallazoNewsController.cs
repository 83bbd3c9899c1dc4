/*
 * Handles news entries under api/TallazoNews. Add, update and delete each take the acting user's
 * id from the query, and lookups and a full list read through ITallazoNews. Two paged searches
 * share the same parameters and response shape. File uploads are stored under the tallazonews
 * folder through the UploadToAWS extension, and the resulting URL is recorded on the entry. Every
 * action that isn't a paged search or the upload sends the service's string out unchanged as JSON.
 */
using System.Threading.Tasks;
using BusinessLayer.TallazoNews;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class TallazoNewsController : ControllerBase
    {
        private readonly ITallazoNews _tallazoNews;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public TallazoNewsController(ITallazoNews tallazoNews, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _tallazoNews = tallazoNews; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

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

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long TallazoNewsId)
        {
            // The upload runs first, so the URL passed to the service and returned to the caller
            // already points at tallazonews/<generated name>.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "tallazonews");
            // The service call is not awaited and its result is not used; the caller gets the URL
            // either way.
            _tallazoNews.MapFileUrl(TallazoNewsId, url);
            return Ok(url);
        }
    }
}
