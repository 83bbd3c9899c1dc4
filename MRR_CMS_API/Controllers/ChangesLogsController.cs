/*
 * Reads the change-log trail under api/ChangesLogs through IChangesLogs. It offers a paged search
 * narrowed by TableName, a single entry fetched by Guid, and a list for a drop-down.
 */
using System;
using System.Threading.Tasks;
using BusinessLayer.ChangesLogs;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ChangesLogsController : ControllerBase
    {
        private readonly IChangesLogs _changesLogs;
        public ChangesLogsController(IChangesLogs changesLogs) { _changesLogs = changesLogs; }

        [HttpGet("GetChangesLogsData")]
        public async Task<IActionResult> GetChangesLogsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string TableName)
        {
            var result = await _changesLogs.GetChangesLogsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir, TableName);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// The id is bound from the query string as a Guid. A value that does not parse as a Guid
        /// fails model binding, and [ApiController] then answers 400 before the action runs.
        /// </summary>
        [HttpGet("GetChangeLogDetailById")]
        public async Task<IActionResult> GetChangeLogDetailById(Guid id)
            => Content(await _changesLogs.GetChangeLogDetailById(id), "application/json");

        [HttpGet("GetChangeLogForDropDown")]
        public async Task<IActionResult> GetChangeLogForDropDown()
            => Content(await _changesLogs.GetChangeLogForDropDown(), "application/json");
    }
}
