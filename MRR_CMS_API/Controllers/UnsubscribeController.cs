/*
 * Records unsubscribe requests and lists them under api/Unsubscribe. The email and reason come
 * from the query string of a POST. The full list is read synchronously, and the paged search
 * returns Data and TotalCount from the IUnsubscribe service's tuple.
 */
using System.Threading.Tasks;
using BusinessLayer.UnsubscribeEmail;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class UnsubscribeController : ControllerBase
    {
        private readonly IUnsubscribe _unsubscribe;
        public UnsubscribeController(IUnsubscribe unsubscribe) { _unsubscribe = unsubscribe; }

        [HttpPost("AddUnsubscribeEmail")]
        public async Task<IActionResult> AddUnsubscribeEmail(string email, string unsubscribeReason)
            => Content(await _unsubscribe.AddUnsubscribeEmail(email, unsubscribeReason), "application/json");

        [HttpGet("ListOfUnsubscribe")]
        public IActionResult ListOfUnsubscribe()
            => Content(_unsubscribe.ListOfUnsubscribe(), "application/json");

        [HttpGet("GetUnsubscribeData")]
        public async Task<IActionResult> GetUnsubscribeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _unsubscribe.GetUnsubscribeData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
