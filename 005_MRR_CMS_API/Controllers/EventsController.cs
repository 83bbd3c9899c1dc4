using System.Threading.Tasks;
using BusinessLayer.Events;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class EventsController : ControllerBase
    {
        private readonly IEvents _events;
        public EventsController(IEvents events) { _events = events; }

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
    }
}
