/*
 * Serves banner image records at api/BannerImages through IBannerImages, returning the service's
 * JSON strings as they are. Unlike the other upload endpoints in this API, MapFileUrl stores the
 * file on the local server rather than on AWS, which is why this controller takes no
 * FileUploadOptions. DeleteBannerImages is the only synchronous action here, and it calls a
 * service method that returns its result directly.
 */
using System.Threading.Tasks;
using BusinessLayer.BannerImages;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BannerImagesController : ControllerBase
    {
        private readonly IBannerImages _bannerImages;
        private readonly IFileUpload _fileUpload;
        public BannerImagesController(IBannerImages bannerImages, IFileUpload fileUpload) { _bannerImages = bannerImages; _fileUpload = fileUpload; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId)
            => Content(await _bannerImages.Add(bannerImages, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _bannerImages.GetDataById(Id), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _bannerImages.List(), "application/json");

        /// <summary>
        /// LoginUserID and BannerImageID both bind from the query string by name, so their order in
        /// the URL doesn't matter.
        /// </summary>
        [HttpPost("DeleteBannerImages")]
        public IActionResult DeleteBannerImages(long LoginUserID, long BannerImageID)
            => Content(_bannerImages.DeleteBannerImages(LoginUserID, BannerImageID), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.BannerImages bannerImages, long LoginUserId)
            => Content(await _bannerImages.Update(bannerImages, LoginUserId), "application/json");

        [HttpGet("GetBannerImagesData")]
        public async Task<IActionResult> GetBannerImagesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _bannerImages.GetBannerImagesData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long BannerImageID)
        {
            // The file is saved on the local server with "bannerimages" passed along. Its URL is
            // then stored on BannerImageID and returned. If storing the URL throws, the file stays
            // on the server.
            var url = _fileUpload.UploadToLocalServer(file, "bannerimages");
            _bannerImages.MapFileUrl(BannerImageID, url);
            return Ok(url);
        }
    }
}
