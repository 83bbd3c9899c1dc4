/*
 * Manages service entries under api/Services: add and update from a JSON body with the acting
 * user's id, lookups, delete, a full list, a paged search, and attaching an uploaded file. Uploads
 * go through the UploadToAWS extension in FileUploadExtensions, which stores the file under the
 * services folder and returns its URL. That URL is then recorded against the entry. Actions
 * without await call the service synchronously, so the request thread waits.
 */
using System.Threading.Tasks;
using BusinessLayer.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ServicesController : ControllerBase
    {
        private readonly IServices _services;
        private readonly IFileUpload _fileUpload;
        /// <summary>
        /// Holds ServiceURL and BucketName, bound by Program from the FileUpload configuration
        /// section; UploadToAWS builds the returned URL from them.
        /// </summary>
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public ServicesController(IServices services, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _services = services; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("AddService")]
        public async Task<IActionResult> AddService([FromBody] ModelLayer.DatabaseModels.Services services, long LoginUserID)
            => Content(await _services.AddService(services, LoginUserID), "application/json");

        [HttpPost("UpdateService")]
        public async Task<IActionResult> UpdateService([FromBody] ModelLayer.DatabaseModels.Services services, long LoginUserID)
            => Content(await _services.UpdateService(services, LoginUserID), "application/json");

        [HttpGet("GetServiceById")]
        public async Task<IActionResult> GetServiceById(long ServiceId)
            => Content(await _services.GetServiceById(ServiceId), "application/json");

        [HttpGet("GetServiceByParentId")]
        public IActionResult GetServiceByParentId(long ParentId)
            => Content(_services.GetServiceByParentId(ParentId), "application/json");

        [HttpPost("DeleteService")]
        public IActionResult DeleteService(long LoginUserID, long ServiceId)
            => Content(_services.DeleteService(LoginUserID, ServiceId), "application/json");

        [HttpGet("ListOfService")]
        public IActionResult ListOfService()
            => Content(_services.ListOfService(), "application/json");

        [HttpGet("GetServicesData")]
        public async Task<IActionResult> GetServicesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _services.GetServicesData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            // Data is the tuple's Item1 and TotalCount its Item2, serialized together as one
            // object.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long ServiceId)
        {
            // For example, Photo.PNG is stored under a new name of 32 lower-case hex digits ending
            // in .png, and the URL is <ServiceURL>/<BucketName>/services/<that name>.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "services");
            // The same string that is returned to the caller is handed to the service, so the
            // client's value and the stored value match.
            _services.MapFileUrl(ServiceId, url);
            return Ok(url);
        }
    }
}
