/*
 * Manages FAQ entries under api/Faqs via IFaqs, including a batch add and a lookup of the entries
 * tied to a report id. Responses are the service's JSON strings, except the paged query, which is
 * wrapped into Data and TotalCount.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.Faqs;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class FaqsController : ControllerBase
    {
        private readonly IFaqs _faqs;
        public FaqsController(IFaqs faqs) { _faqs = faqs; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId)
            => Content(await _faqs.Add(faqs, LoginUserId), "application/json");

        /// <summary>
        /// A JSON array in the body lets several FAQs reach the service in one call. The single
        /// LoginUserId from the query string applies to all of them.
        /// </summary>
        [HttpPost("AddFaqList")]
        public async Task<IActionResult> AddFaqList([FromBody] List<ModelLayer.DatabaseModels.Faqs> faqsList, long LoginUserId)
            => Content(await _faqs.AddFaqList(faqsList, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _faqs.GetDataById(Id), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _faqs.Delete(Id, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Faqs faqs, long LoginUserId)
            => Content(await _faqs.Update(faqs, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _faqs.List(), "application/json");

        [HttpGet("GetFaqsData")]
        public async Task<IActionResult> GetFaqsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _faqs.GetFaqsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Id goes to GetDataListByReportId, so here it names a report rather than the single FAQ
        /// that GetDataById looks up.
        /// </summary>
        [HttpGet("GetDataListByReportId")]
        public async Task<IActionResult> GetDataListByReportId(long Id)
            => Content(await _faqs.GetDataListByReportId(Id), "application/json");
    }
}
