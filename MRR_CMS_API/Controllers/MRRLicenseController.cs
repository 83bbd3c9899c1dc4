/*
 * Exposes license records and their add-on mappings over HTTP under api/MRRLicense, handing each
 * action straight to the injected IMRRLicense service. Each action awaits the service's string
 * result and writes it unchanged as an application/json body, so the JSON shape is decided by the
 * service and not re-serialized here.
 */
using System.Threading.Tasks;
using BusinessLayer.MRRLicense;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MRRLicenseController : ControllerBase
    {
        private readonly IMRRLicense _license;
        public MRRLicenseController(IMRRLicense license) { _license = license; }

        /// <summary>
        /// The license comes from the JSON request body. LoginUserId, like every other simple
        /// parameter in this controller, binds from the query string, and an omitted value arrives
        /// as 0.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.License license, long LoginUserId)
            => Content(await _license.Add(license, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _license.GetDataById(Id), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _license.Delete(Id, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.License license, long LoginUserId)
            => Content(await _license.Update(license, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _license.List(), "application/json");

        [HttpGet("MappedLicenseList")]
        public async Task<IActionResult> MappedLicenseList(long clusterId)
            => Content(await _license.MappedLicenseList(clusterId), "application/json");

        [HttpGet("AddOnMappingList")]
        public async Task<IActionResult> AddOnMappingList(long Id)
            => Content(await _license.AddOnMappingList(Id), "application/json");

        /// <summary>
        /// FirstField and SecondField are forwarded in that order. IsSelected binds from the query
        /// and is false when absent, so a request without the flag is passed on as false.
        /// </summary>
        [HttpPost("MappingOfAddonAndLicense")]
        public async Task<IActionResult> MappingOfAddonAndLicense(long FirstField, long SecondField, bool IsSelected)
            => Content(await _license.MappingOfAddonAndLicense(FirstField, SecondField, IsSelected), "application/json");
    }
}
