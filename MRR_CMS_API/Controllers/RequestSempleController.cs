/*
 * Accepts one form submission at api/RequestSemple/Add and passes every field, all taken from the
 * query string, to the IRequestSemple service. The service's string goes back as JSON. RequestType
 * is an int handed on unchecked, so its meaning lies with the service.
 */
using System.Threading.Tasks;
using BusinessLayer.RequestSample;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RequestSempleController : ControllerBase
    {
        private readonly IRequestSemple _requestSemple;
        public RequestSempleController(IRequestSemple requestSemple) { _requestSemple = requestSemple; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add(string FName, string LName, string Email, string Country, string Phone, string Title, string Company, string Description, long ReportId, int RequestType)
            => Content(await _requestSemple.Add(FName, LName, Email, Country, Phone, Title, Company, Description, ReportId, RequestType), "application/json");
    }
}
