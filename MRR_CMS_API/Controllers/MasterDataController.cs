/*
 * Maintains three lookup lists under api/MasterData: languages, research data types and segment
 * data, each with add, read, update and delete actions. GetAllLanguageForSiteMap and
 * GetAllCountryForSiteMap are two further reads. Each action hands any query-string arguments to
 * IMasterData. Single-item and full-list reads write the service's string as raw application/json,
 * while GetResearchDataTypeData and GetSegmentData wrap a returned pair as Data and TotalCount for
 * paged tables. registrationID, the last argument on every write, is forwarded untouched.
 */
using System.Threading.Tasks;
using BusinessLayer.MasterData;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MasterDataController : ControllerBase
    {
        /// <summary>
        /// The single service behind every action; the controller keeps no state of its own.
        /// </summary>
        private readonly IMasterData _masterData;
        public MasterDataController(IMasterData masterData) { _masterData = masterData; }

        /// <summary>
        /// IsStatus binds as false when omitted, so a language added without it is sent to the
        /// service as false. DataSetLanguageCode is passed through with no format check here.
        /// </summary>
        [HttpPost("AddLanguage")]
        public async Task<IActionResult> AddLanguage(string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID)
            => Content(await _masterData.AddLanguage(LanguageName, LanguageEnglishName, DataSetLanguageCode, IsStatus, registrationID), "application/json");

        [HttpPost("AddResearchDataType")]
        public async Task<IActionResult> AddResearchDataType(string ResearchDataTypeName, long registrationID)
            => Content(await _masterData.AddResearchDataType(ResearchDataTypeName, registrationID), "application/json");

        [HttpPost("AddSegmentData")]
        public async Task<IActionResult> AddSegmentData(string SegmentDataName, long registrationID)
            => Content(await _masterData.AddSegmentData(SegmentDataName, registrationID), "application/json");

        [HttpGet("GetAllLanguage")]
        public async Task<IActionResult> GetAllLanguage()
            => Content(await _masterData.GetAllLanguage(), "application/json");

        [HttpGet("GetAllResearchDataType")]
        public async Task<IActionResult> GetAllResearchDataType()
            => Content(await _masterData.GetAllResearchDataType(), "application/json");

        [HttpGet("GetAllSegmentData")]
        public async Task<IActionResult> GetAllSegmentData()
            => Content(await _masterData.GetAllSegmentData(), "application/json");

        /// <summary>
        /// Both site-map reads take no arguments and return whatever string the service builds.
        /// </summary>
        [HttpGet("GetAllLanguageForSiteMap")]
        public async Task<IActionResult> GetAllLanguageForSiteMap()
            => Content(await _masterData.GetAllLanguageForSiteMap(), "application/json");

        [HttpGet("GetAllCountryForSiteMap")]
        public async Task<IActionResult> GetAllCountryForSiteMap()
            => Content(await _masterData.GetAllCountryForSiteMap(), "application/json");

        /// <summary>
        /// An omitted LanguageId binds as 0 and is forwarded. A non-numeric one is rejected with
        /// 400 by the [ApiController] check before the service is called.
        /// </summary>
        [HttpGet("GetLanguageById")]
        public async Task<IActionResult> GetLanguageById(long LanguageId)
            => Content(await _masterData.GetLanguageById(LanguageId), "application/json");

        [HttpGet("GetResearchDataTypeById")]
        public async Task<IActionResult> GetResearchDataTypeById(long ResearchDataTypeId)
            => Content(await _masterData.GetResearchDataTypeById(ResearchDataTypeId), "application/json");

        [HttpGet("GetSegmentDataById")]
        public async Task<IActionResult> GetSegmentDataById(long SegmentDataId)
            => Content(await _masterData.GetSegmentDataById(SegmentDataId), "application/json");

        /// <summary>
        /// Repeats AddLanguage's fields with LanguageId first. An omitted IsStatus arrives at the
        /// service as false.
        /// </summary>
        [HttpPost("UpdateLanguage")]
        public async Task<IActionResult> UpdateLanguage(long LanguageId, string LanguageName, string LanguageEnglishName, string DataSetLanguageCode, bool IsStatus, long registrationID)
            => Content(await _masterData.UpdateLanguage(LanguageId, LanguageName, LanguageEnglishName, DataSetLanguageCode, IsStatus, registrationID), "application/json");

        [HttpPost("UpdateResearchDataType")]
        public async Task<IActionResult> UpdateResearchDataType(long ResearchDataTypeId, string ResearchDataTypeName, long registrationID)
            => Content(await _masterData.UpdateResearchDataType(ResearchDataTypeId, ResearchDataTypeName, registrationID), "application/json");

        [HttpPost("UpdateSegmentData")]
        public async Task<IActionResult> UpdateSegmentData(long SegmentDataId, string SegmentDataName, long registrationID)
            => Content(await _masterData.UpdateSegmentData(SegmentDataId, SegmentDataName, registrationID), "application/json");

        /// <summary>
        /// Deletes are POST actions with query arguments, like every write in this controller;
        /// nothing is read from the body.
        /// </summary>
        [HttpPost("DeleteLanguage")]
        public async Task<IActionResult> DeleteLanguage(long LanguageId, long registrationID)
            => Content(await _masterData.DeleteLanguage(LanguageId, registrationID), "application/json");

        [HttpPost("DeleteResearchDataType")]
        public async Task<IActionResult> DeleteResearchDataType(long ResearchDataTypeId, long registrationID)
            => Content(await _masterData.DeleteResearchDataType(ResearchDataTypeId, registrationID), "application/json");

        [HttpPost("DeleteSegmentData")]
        public async Task<IActionResult> DeleteSegmentData(long SegmentDataId, long registrationID)
            => Content(await _masterData.DeleteSegmentData(SegmentDataId, registrationID), "application/json");

        /// <summary>
        /// The service's pair is returned as an object whose Data is Item1 and TotalCount is Item2,
        /// serialized by the output formatter rather than passed through as text.
        /// PageNumber=1&amp;PageSize=10 reaches the service as 1 and 10, with no clamping here.
        /// </summary>
        [HttpGet("GetResearchDataTypeData")]
        public async Task<IActionResult> GetResearchDataTypeData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _masterData.GetResearchDataTypeData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Uses the same paging contract as GetResearchDataTypeData, over segment data.
        /// </summary>
        [HttpGet("GetSegmentData")]
        public async Task<IActionResult> GetSegmentData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _masterData.GetSegmentData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
