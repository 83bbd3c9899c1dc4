/*
 * Serves enquiry forms and their admin views under api/ContactUs through IContactUs. It has four
 * submission actions, five paged grids, lookups by id, deletes and unpaged lists. The submission
 * actions bind every field from the query string. Paged actions return Data and TotalCount built
 * from the service's tuple; every other action returns the service string unchanged as JSON.
 */
using System.Threading.Tasks;
using BusinessLayer.ContacrUs;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ContactUsController : ControllerBase
    {
        private readonly IContactUs _contactUs;
        public ContactUsController(IContactUs contactUs) { _contactUs = contactUs; }

        /// <summary>
        /// Every field, including the free-text Message, arrives as a query parameter. Accepct
        /// binds as a bool, so a value that is not a valid boolean fails binding and
        /// [ApiController] returns 400. ContactType is forwarded as an int whose meaning the
        /// service decides.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType)
            => Content(await _contactUs.Add(FirstName, LastName, Country, CompanyName, CompanyEmailAddress, PhoneNo, AreaOfIntrest, Message, Accepct, JobTitle, ContactType), "application/json");

        /// <summary>
        /// Takes the same fields as Add plus BlogTitle, and all of them are passed on to
        /// AddBlogEnquery.
        /// </summary>
        [HttpPost("AddBlogEnquery")]
        public async Task<IActionResult> AddBlogEnquery(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType, string BlogTitle)
            => Content(await _contactUs.AddBlogEnquery(FirstName, LastName, Country, CompanyName, CompanyEmailAddress, PhoneNo, AreaOfIntrest, Message, Accepct, JobTitle, ContactType, BlogTitle), "application/json");

        /// <summary>
        /// Takes the same fields as Add but without ContactType, so AddPublisher receives no type
        /// value.
        /// </summary>
        [HttpPost("AddPublisher")]
        public async Task<IActionResult> AddPublisher(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle)
            => Content(await _contactUs.AddPublisher(FirstName, LastName, Country, CompanyName, CompanyEmailAddress, PhoneNo, AreaOfIntrest, Message, Accepct, JobTitle), "application/json");

        /// <summary>
        /// Uses a different field set from the other submissions, such as a single Name, Company,
        /// Mobile, ReportName and Timeline, all bound as query strings.
        /// </summary>
        [HttpPost("AddRequestCustomization")]
        public async Task<IActionResult> AddRequestCustomization(string Name, string Company, string Email, string Mobile, string ReportName, string CustomizationType, string Timeline, string Message)
            => Content(await _contactUs.AddRequestCustomization(Name, Company, Email, Mobile, ReportName, CustomizationType, Timeline, Message), "application/json");

        [HttpGet("GetContactUsData")]
        public async Task<IActionResult> GetContactUsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _contactUs.GetContactUsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetRequestData")]
        public async Task<IActionResult> GetRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _contactUs.GetRequestData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetInsightsRequestData")]
        public async Task<IActionResult> GetInsightsRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _contactUs.GetInsightsRequestData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetPublisherData")]
        public async Task<IActionResult> GetPublisherData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _contactUs.GetPublisherData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// IsPaid is passed to the service ahead of the usual search and paging values; how it
        /// narrows the rows is left to the service.
        /// </summary>
        [HttpGet("GetOrderData")]
        public async Task<IActionResult> GetOrderData(bool IsPaid, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _contactUs.GetOrderData(IsPaid, SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long ContactUsID)
            => Content(await _contactUs.GetDataById(ContactUsID), "application/json");

        /// <summary>
        /// Order lookups are keyed by MRRBillingInformationID, whereas the neighbouring by-id
        /// actions take a contact, publisher or request id.
        /// </summary>
        [HttpGet("GetOrderDataById")]
        public async Task<IActionResult> GetOrderDataById(long MRRBillingInformationID)
            => Content(await _contactUs.GetOrderDataById(MRRBillingInformationID), "application/json");

        [HttpGet("GetDataPublisherById")]
        public async Task<IActionResult> GetDataPublisherById(long PublisherId)
            => Content(await _contactUs.GetDataPublisherById(PublisherId), "application/json");

        [HttpGet("GetDataRequestById")]
        public async Task<IActionResult> GetDataRequestById(long RequestId)
            => Content(await _contactUs.GetDataRequestById(RequestId), "application/json");

        /// <summary>
        /// The three deletes are synchronous and take the login user id first, then the record id,
        /// which matches the order of the service calls they make.
        /// </summary>
        [HttpPost("DeleteContact")]
        public IActionResult DeleteContact(long LoginUserID, long ContactUsID)
            => Content(_contactUs.DeleteContact(LoginUserID, ContactUsID), "application/json");

        [HttpPost("DeleteRequest")]
        public IActionResult DeleteRequest(long LoginUserID, long RequestId)
            => Content(_contactUs.DeleteRequest(LoginUserID, RequestId), "application/json");

        [HttpPost("DeletePublisher")]
        public IActionResult DeletePublisher(long LoginUserID, long PublisherId)
            => Content(_contactUs.DeletePublisher(LoginUserID, PublisherId), "application/json");

        /// <summary>
        /// The ListOf actions return the whole set without paging, in contrast to the Get...Data
        /// grids above.
        /// </summary>
        [HttpGet("ListOfContactUs")]
        public IActionResult ListOfContactUs()
            => Content(_contactUs.ListOfContactUs(), "application/json");

        [HttpGet("ListOfPublisher")]
        public IActionResult ListOfPublisher()
            => Content(_contactUs.ListOfPublisher(), "application/json");

        [HttpGet("ListOfRequestSample")]
        public IActionResult ListOfRequestSample()
            => Content(_contactUs.ListOfRequestSample(), "application/json");
    }
}
