/*
 * Manages testimonials under api/Testimonial through ITestimonial. It offers add and update from a
 * JSON body with the acting user's id, several lookups, a home page query filtered by category,
 * delete, a full list, a paged search, and a file upload whose URL is recorded on the testimonial.
 * Delete, the full list and the upload action do not await; the others do.
 */
using System.Threading.Tasks;
using BusinessLayer.Testimonial;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class TestimonialController : ControllerBase
    {
        private readonly ITestimonial _testimonial;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public TestimonialController(ITestimonial testimonial, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _testimonial = testimonial; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("AddTestimonial")]
        public async Task<IActionResult> AddTestimonial([FromBody] ModelLayer.DatabaseModels.Testimonial testimonial, long LoginUserId)
            => Content(await _testimonial.AddTestimonial(testimonial, LoginUserId), "application/json");

        [HttpGet("GetHomePageData")]
        public async Task<IActionResult> GetHomePageData(long CategoryId = 0)
            => Content(await _testimonial.GetHomePageData(CategoryId), "application/json");

        [HttpPost("UpdateTestimonial")]
        public async Task<IActionResult> UpdateTestimonial([FromBody] ModelLayer.DatabaseModels.Testimonial testimonial, long LoginUserId)
            => Content(await _testimonial.UpdateTestimonial(testimonial, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long TestimonialId)
            => Content(await _testimonial.GetDataById(TestimonialId), "application/json");

        [HttpGet("GetTestimonialById")]
        public async Task<IActionResult> GetTestimonialById(long TestimonialId)
            => Content(await _testimonial.GetTestimonialById(TestimonialId), "application/json");

        [HttpGet("GetClientTestimonialDataById")]
        public async Task<IActionResult> GetClientTestimonialDataById()
            => Content(await _testimonial.GetClientTestimonialDataById(), "application/json");

        [HttpPost("DeleteTestimonial")]
        public IActionResult DeleteTestimonial(long LoginUserID, long TestimonialId)
            => Content(_testimonial.DeleteTestimonial(LoginUserID, TestimonialId), "application/json");

        [HttpGet("ListOfTestimonial")]
        public IActionResult ListOfTestimonial()
            => Content(_testimonial.ListOfTestimonial(), "application/json");

        [HttpGet("GetTestimonialData")]
        public async Task<IActionResult> GetTestimonialData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _testimonial.GetTestimonialData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            // Item1 and Item2 of the service's tuple become Data and TotalCount.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long TestimonialId)
        {
            // Stored under the testimonial folder, so the returned URL ends in testimonial/<32 hex
            // digits><lower-cased extension>.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "testimonial");
            _testimonial.MapFileUrl(TestimonialId, url);
            return Ok(url);
        }
    }
}
