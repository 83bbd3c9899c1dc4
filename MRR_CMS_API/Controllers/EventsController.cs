/*
 * Manages event records under api/Events via IEvents. It covers create and update from a JSON
 * body, fetch, delete, full and paged lists, and an upload whose URL is stored against an event.
 * Results pass through as JSON, except the paged list, which is wrapped into Data and TotalCount.
 */
using System.Threading.Tasks;
using BusinessLayer.Events;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class EventsController : ControllerBase
    {
        private readonly IEvents _events;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public EventsController(IEvents events, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _events = events; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// The event model is read from the JSON body and LoginUserId from the query string. Both
        /// go to the service in that order.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Events events, long LoginUserId)
            => Content(await _events.Add(events, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long EventsId)
            => Content(await _events.GetDataById(EventsId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long EventsId, long LoginUserId)
            => Content(await _events.Delete(EventsId, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Events events, long LoginUserId)
            => Content(await _events.Update(events, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _events.List(), "application/json");

        [HttpGet("GetEventsData")]
        public async Task<IActionResult> GetEventsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _events.GetEventsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// As with the client upload, no field name is sent. The URL returned for the "events"
        /// upload goes to MapFileUrl with the event id alone, then is echoed back to the caller.
        /// </summary>
        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long EventsId)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "events");
            _events.MapFileUrl(EventsId, url);
            return Ok(url);
        }
    }
}
