/*
 * Handles press releases under api/PressRelease: add and update with a category mapping string,
 * reads by id, search text or URL and language, cloning by language, delete, several listings and
 * file upload. Each action forwards to IPressRelease. Single results are written as the service's
 * raw JSON string, and the three paged actions wrap a returned pair as Data and TotalCount. The
 * upload action stores the file through UploadToAWS with the injected options and then records the
 * URL against the press release.
 */
using System.Threading.Tasks;
using BusinessLayer.PressRelease;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PressReleaseController : ControllerBase
    {
        private readonly IPressRelease _pressRelease;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        /// <summary>
        /// All three dependencies come from DI, and the options object is only handed on to
        /// UploadToAWS.
        /// </summary>
        public PressReleaseController(IPressRelease pressRelease, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _pressRelease = pressRelease; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// The press release is the JSON body, while CategoryIdMapping and LoginUserId are query
        /// values. The mapping string is forwarded uninterpreted, the same contract Update uses.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.PressRelease pressRelease, string CategoryIdMapping, long LoginUserId)
            => Content(await _pressRelease.Add(pressRelease, CategoryIdMapping, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _pressRelease.GetDataById(Id), "application/json");

        [HttpGet("GetPressReleaseDataById")]
        public async Task<IActionResult> GetPressReleaseDataById(long PRId)
            => Content(await _pressRelease.GetPressReleaseDataById(PRId), "application/json");

        [HttpGet("GetDataBySearchText")]
        public async Task<IActionResult> GetDataBySearchText(string searchText)
            => Content(await _pressRelease.GetDataBySearchText(searchText), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _pressRelease.Delete(Id, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.PressRelease pressRelease, string CategoryIdMapping, long LoginUserId)
            => Content(await _pressRelease.Update(pressRelease, CategoryIdMapping, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _pressRelease.List(), "application/json");

        /// <summary>
        /// Forwards PRId, LanguageId and LoginUserId in that order; any copying is done by the
        /// service, not in this action.
        /// </summary>
        [HttpPost("ClonePressReleaseByLanguage")]
        public async Task<IActionResult> ClonePressReleaseByLanguage(long PRId, long LanguageId, long LoginUserId)
            => Content(await _pressRelease.ClonePressReleaseByLanguage(PRId, LanguageId, LoginUserId), "application/json");

        /// <summary>
        /// Url and LanguageCode are query values, so a Url containing ? or &amp; must be
        /// percent-encoded to arrive whole.
        /// </summary>
        [HttpGet("GetURLMappingByUrlAndLanguage")]
        public async Task<IActionResult> GetURLMappingByUrlAndLanguage(string Url, string LanguageCode)
            => Content(await _pressRelease.GetURLMappingByUrlAndLanguage(Url, LanguageCode), "application/json");

        /// <summary>
        /// Pairs a category filter with paging. Item1 and Item2 of the service's pair become Data
        /// and TotalCount.
        /// </summary>
        [HttpGet("LoadDataTableWithPagination")]
        public async Task<IActionResult> LoadDataTableWithPagination(long CategoryId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _pressRelease.LoadDataTableWithPagination(CategoryId, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("PressReleaseList")]
        public async Task<IActionResult> PressReleaseList()
            => Content(await _pressRelease.PressReleaseList(), "application/json");

        [HttpGet("PressReleaseCategoryData")]
        public async Task<IActionResult> PressReleaseCategoryData(long CategoryId)
            => Content(await _pressRelease.PressReleaseCategoryData(CategoryId), "application/json");

        /// <summary>
        /// Works like LoadDataTableWithPagination but filters by languageId instead of category.
        /// GetPressReleaseDataForFrontend below drops both filters.
        /// </summary>
        [HttpGet("GetPressReleaseData")]
        public async Task<IActionResult> GetPressReleaseData(long languageId, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _pressRelease.GetPressReleaseData(languageId, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetPressReleaseDataForFrontend")]
        public async Task<IActionResult> GetPressReleaseDataForFrontend(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _pressRelease.GetPressReleaseDataForFrontend(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// The upload runs first with the fixed string pressrelease and the injected options, so
        /// the URL exists before MapFileUrlWithPressRelease records it against Id. The reply is
        /// that URL, not the mapping result, and a failed upload leaves Id unmapped.
        /// </summary>
        [HttpPost("MapFileUrlWithPressRelease")]
        public IActionResult MapFileUrlWithPressRelease([FromForm] IFormFile file, long Id)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "pressrelease");
            _pressRelease.MapFileUrlWithPressRelease(Id, url);
            return Ok(url);
        }
    }
}
