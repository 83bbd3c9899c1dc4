/*
 * Exposes four checkout and billing endpoints under api/Purchase. Each one hands its query values
 * to the IPurchase service and returns that service's string unchanged as an application/json
 * body. Nothing is kept between calls except the injected service, which Program registers once
 * per request.
 */
using System.Threading.Tasks;
using BusinessLayer.PurchaseReport;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class PurchaseController : ControllerBase
    {
        private readonly IPurchase _purchase;
        public PurchaseController(IPurchase purchase) { _purchase = purchase; }

        /// <summary>
        /// Content passes the service's string through as it is, so the service, not the MVC
        /// formatters, fixes the JSON shape.
        /// </summary>
        [HttpGet("MRRCheckOutPage")]
        public async Task<IActionResult> MRRCheckOutPage(long ReportId, long LicenseId)
            => Content(await _purchase.MRRCheckOutPage(ReportId, LicenseId), "application/json");

        [HttpGet("MRRBillingInformation")]
        public async Task<IActionResult> MRRBillingInformation(long CMBillingInformationID)
            => Content(await _purchase.MRRBillingInformation(CMBillingInformationID), "application/json");

        /// <summary>
        /// With [ApiController], every one of these simple parameters binds from the query string,
        /// not the POST body, as in api/Purchase/SaveMRRCheckOutData?ReportId=5&amp;FirstName=...;
        /// a long left out of the query arrives as 0.
        /// </summary>
        [HttpPost("SaveMRRCheckOutData")]
        public async Task<IActionResult> SaveMRRCheckOutData(long ReportId, long ClusterLicenseMappingID, string FirstName, string LastName, string Email, string Company, string Phone, string Address, string State, string City, string Country, string Zipcode, string OrderNote, string JobTitle)
            => Content(await _purchase.SaveMRRCheckOutData(ReportId, ClusterLicenseMappingID, FirstName, LastName, Email, Company, Phone, Address, State, City, Country, Zipcode, OrderNote, JobTitle), "application/json");

        [HttpPost("UpdateMRRBillingInformation")]
        public async Task<IActionResult> UpdateMRRBillingInformation(long CMBillingInformationID, string StripePaymentId)
            => Content(await _purchase.UpdateMRRBillingInformation(CMBillingInformationID, StripePaymentId), "application/json");
    }
}
