/*
 * Edits miscellaneous records and an image library under api/Miscellaneous. Each action forwards
 * to IMiscellaneous and returns its string as raw application/json, except GetImageData, which
 * wraps a returned pair as Data and TotalCount. Both upload actions save the file through
 * UploadToLocalServer, record the returned URL against a miscellaneous entry or an image, and
 * reply with that URL.
 */
using System.Threading.Tasks;
using BusinessLayer.Miscellaneous;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MiscellaneousController : ControllerBase
    {
        private readonly IMiscellaneous _miscellaneous;
        private readonly IFileUpload _fileUpload;
        /// <summary>
        /// No FileUploadOptions are injected, because the local upload call used here takes none.
        /// </summary>
        public MiscellaneousController(IMiscellaneous miscellaneous, IFileUpload fileUpload) { _miscellaneous = miscellaneous; _fileUpload = fileUpload; }

        [HttpPost("UpdateMisc")]
        public async Task<IActionResult> UpdateMisc([FromBody] ModelLayer.DatabaseModels.Miscellaneous miscellaneous, long LoginUserId)
            => Content(await _miscellaneous.UpdateMisc(miscellaneous, LoginUserId), "application/json");

        [HttpPost("AddImage")]
        public async Task<IActionResult> AddImage([FromBody] ModelLayer.DatabaseModels.Images images, long LoginUserId)
            => Content(await _miscellaneous.AddImage(images, LoginUserId), "application/json");

        [HttpGet("GetImageData")]
        public async Task<IActionResult> GetImageData(int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            // Paging and sort values pass straight through, and the pair that comes back becomes
            // Data and TotalCount.
            var result = await _miscellaneous.GetImageData(PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long ImageId, long LoginUserId)
            => Content(await _miscellaneous.Delete(ImageId, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long MiscId)
            => Content(await _miscellaneous.GetDataById(MiscId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _miscellaneous.List(), "application/json");

        [HttpGet("MiscellaneousData")]
        public async Task<IActionResult> MiscellaneousData()
            => Content(await _miscellaneous.MiscellaneousData(), "application/json");

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long MiscId)
        {
            // image: false is passed explicitly for this upload. The image action below omits the
            // argument, so it gets the method's default.
            var url = _fileUpload.UploadToLocalServer(file, "miscellaneous", image: false);
            _miscellaneous.MapFileUrl(MiscId, url);
            // The reply carries the stored URL and not the mapping call's result. If the upload
            // throws, MiscId is never mapped.
            return Ok(url);
        }

        [HttpPost("MapImageFileUrl")]
        public IActionResult MapImageFileUrl([FromForm] IFormFile file, long ImageID)
        {
            var url = _fileUpload.UploadToLocalServer(file, "miscellaneous");
            _miscellaneous.MapImageFileUrl(ImageID, url);
            return Ok(url);
        }
    }
}
