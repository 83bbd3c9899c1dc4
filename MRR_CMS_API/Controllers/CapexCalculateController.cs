/*
 * Routes capex report requests at api/CapexCalculate to ICapexCalculate, returning its JSON
 * strings unchanged. It lists reports, pages them, searches them by text, fetches one by URL and
 * reads a report's category. AddCapex posts a full CapexCalculate model in the request body. No
 * action here takes a LoginUserId.
 */
using System.Threading.Tasks;
using BusinessLayer.CapexCalculate;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CapexCalculateController : ControllerBase
    {
        private readonly ICapexCalculate _capexCalculate;
        public CapexCalculateController(ICapexCalculate capexCalculate) { _capexCalculate = capexCalculate; }

        [HttpGet("ListOfCapex")]
        public async Task<IActionResult> ListOfCapex()
            => Content(await _capexCalculate.ListOfCapex(), "application/json");

        [HttpGet("GetCapexData")]
        public async Task<IActionResult> GetCapexData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _capexCalculate.GetCapexData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetCapexSearchedReports")]
        public async Task<IActionResult> GetCapexSearchedReports(string searchText)
            => Content(await _capexCalculate.GetCapexSearchedReports(searchText), "application/json");

        /// <summary>
        /// The query value named searchText is passed to the URL lookup as it stands.
        /// </summary>
        [HttpGet("GetCapexReportByUrl")]
        public async Task<IActionResult> GetCapexReportByUrl(string searchText)
            => Content(await _capexCalculate.GetCapexReportByUrl(searchText), "application/json");

        [HttpGet("GetCapexReportCategory")]
        public async Task<IActionResult> GetCapexReportCategory(string reportTitle)
            => Content(await _capexCalculate.GetCapexReportCategory(reportTitle), "application/json");

        /// <summary>
        /// The whole model is read from the JSON body, and [ApiController] answers an unparsable
        /// body with 400 before the service runs.
        /// </summary>
        [HttpPost("AddCapex")]
        public async Task<IActionResult> AddCapex([FromBody] ModelLayer.DatabaseModels.CapexCalculate capexModel)
            => Content(await _capexCalculate.AddCapex(capexModel), "application/json");
    }
}
