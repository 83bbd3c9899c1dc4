/*
 * Forwards Excel-import logging calls to IExcelLog under api/ExcelLog and returns the service's
 * strings as JSON. Add passes a file name and registration id. Update passes record counts and an
 * optional completion date for an ExcelId. AddDetailLog passes item-level remarks for an ExcelId.
 */
using System;
using System.Threading.Tasks;
using BusinessLayer.ExcelLog;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ExcelLogController : ControllerBase
    {
        private readonly IExcelLog _excelLog;
        public ExcelLogController(IExcelLog excelLog) { _excelLog = excelLog; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add(string name, long registrationId)
            => Content(await _excelLog.Add(name, registrationId), "application/json");

        /// <summary>
        /// CompleteDate is nullable, so leaving it out of the query string sends null to the
        /// service instead of a default date.
        /// </summary>
        [HttpPost("Update")]
        public async Task<IActionResult> Update(long ExcelId, int ExcelTotalRecords, int RecordsSkipped, int RecordsInserted, DateTime? CompleteDate)
            => Content(await _excelLog.Update(ExcelId, ExcelTotalRecords, RecordsSkipped, RecordsInserted, CompleteDate), "application/json");

        [HttpPost("AddDetailLog")]
        public async Task<IActionResult> AddDetailLog(long ExcelId, string ItemName, string ItemCode, string Remark)
            => Content(await _excelLog.AddDetailLog(ExcelId, ItemName, ItemCode, Remark), "application/json");
    }
}
