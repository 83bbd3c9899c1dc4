/*
 * Exposes case-study records under api/CaseStudy by delegating to ICaseStudy, plus an upload
 * endpoint that stores a file through IFileUpload and records the resulting URL on a case study.
 * Most actions pass the service's string through unchanged as JSON. The two paged queries instead
 * wrap the service's tuple of rows and total count into a Data/TotalCount object. Upload settings
 * come from the injected FileUploadOptions and are handed to every upload call.
 */
using System.Threading.Tasks;
using BusinessLayer.CaseStudy;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CaseStudyController : ControllerBase
    {
        private readonly ICaseStudy _caseStudy;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public CaseStudyController(ICaseStudy caseStudy, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _caseStudy = caseStudy; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// The case study is read from the JSON body while LoginUserId comes from the query string,
        /// so one request must carry both. Update follows the same split.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId)
            => Content(await _caseStudy.Add(caseStudy, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long CaseStudyID)
            => Content(await _caseStudy.GetDataById(CaseStudyID), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long CaseStudyID, long LoginUserId)
            => Content(await _caseStudy.Delete(CaseStudyID, LoginUserId), "application/json");

        [HttpGet("GetCaseStudyDataById")]
        public async Task<IActionResult> GetCaseStudyDataById(long CaseStudyID)
            => Content(await _caseStudy.GetCaseStudyDataById(CaseStudyID), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.CaseStudy caseStudy, long LoginUserId)
            => Content(await _caseStudy.Update(caseStudy, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _caseStudy.List(), "application/json");

        /// <summary>
        /// Unlike the pass-through actions, this one returns Ok with an anonymous object. Item1 of
        /// the service's tuple becomes Data and Item2 becomes TotalCount, so a caller gets one page
        /// plus the overall count in a single response.
        /// </summary>
        [HttpGet("GetCaseData")]
        public async Task<IActionResult> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _caseStudy.GetCaseData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetCaseStudyData")]
        public async Task<IActionResult> GetCaseStudyData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _caseStudy.GetCaseStudyData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// The file is uploaded first, with "casestudy" as the third argument. The returned URL is
        /// then passed to MapFileUrl together with the record id and fieldName. The same URL is
        /// sent back as the response.
        /// </summary>
        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long CaseStudyID, string fieldName)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "casestudy");
            _caseStudy.MapFileUrl(CaseStudyID, url, fieldName);
            return Ok(url);
        }
    }
}
