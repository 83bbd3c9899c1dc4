/*
 * Exposes career listings under api/Careers by forwarding each action's bound arguments to the
 * injected ICareers service. The string the service returns is written straight into the response
 * with an application/json content type. The controller does no parsing, checking or reshaping of
 * its own, so the body shape and any error signalling come entirely from the service.
 */
using System.Threading.Tasks;
using BusinessLayer.Careers;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CareersController : ControllerBase
    {
        private readonly ICareers _careers;
        public CareersController(ICareers careers) { _careers = careers; }

        /// <summary>
        /// These actions take only simple parameters, which [ApiController] binds from the query
        /// string. Name, Location, Description and LoginUserId therefore travel in the URL, not in
        /// a request body.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add(string Name, string Location, string Description, long LoginUserId)
            => Content(await _careers.Add(Name, Location, Description, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _careers.List(), "application/json");

        [HttpGet("GetCountryDataList")]
        public async Task<IActionResult> GetCountryDataList()
            => Content(await _careers.GetCountryDataList(), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long CareerID)
            => Content(await _careers.GetDataById(CareerID), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long CareerID, long LoginUserId)
            => Content(await _careers.Delete(CareerID, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update(long CareerID, string Name, string Location, string Description, long LoginUserId)
            => Content(await _careers.Update(CareerID, Name, Location, Description, LoginUserId), "application/json");
    }
}
