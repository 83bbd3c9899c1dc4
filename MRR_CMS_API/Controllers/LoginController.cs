/*
 * Handles sign-in and user administration under api/Login via ILogin: authentication, user lookups
 * and lists, password change, add, update, delete and a paged user grid. Each result is the
 * service's string returned as JSON, except the grid, which wraps the tuple into Data and
 * TotalCount.
 */
using System.Threading.Tasks;
using BusinessLayer.Login;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class LoginController : ControllerBase
    {
        private readonly ILogin _login;
        public LoginController(ILogin login) { _login = login; }

        /// <summary>
        /// EmailId and Password are bound from form fields, so they travel in the request body
        /// rather than the URL. The service's answer is returned unchanged as JSON, whatever the
        /// outcome.
        /// </summary>
        [HttpPost("Login")]
        public IActionResult Login([FromForm] string EmailId, [FromForm] string Password)
            => Content(_login.Login(EmailId, Password), "application/json");

        [HttpGet("GetUserById")]
        public IActionResult GetUserById(long RegistrationId)
            => Content(_login.GetUserById(RegistrationId), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long UserId, long LoginUserId)
            => Content(await _login.Delete(UserId, LoginUserId), "application/json");

        [HttpGet("GetAllUserList")]
        public IActionResult GetAllUserList()
            => Content(_login.GetAllUserList(), "application/json");

        /// <summary>
        /// Both passwords come from form fields while RegistrationID comes from the query string,
        /// so a client must send a form body and a query value together.
        /// </summary>
        [HttpPost("ChangePassword")]
        public IActionResult ChangePassword([FromForm] string OldPassword, [FromForm] string NewPassword, long RegistrationID)
            => Content(_login.ChangePassword(OldPassword, NewPassword, RegistrationID), "application/json");

        /// <summary>
        /// AddUser and UpdateUser read the Registration model from the JSON body and pass the
        /// acting user's id from the query string.
        /// </summary>
        [HttpPost("AddUser")]
        public async Task<IActionResult> AddUser([FromBody] ModelLayer.DatabaseModels.Registration registration, long LoginUserId)
            => Content(await _login.AddUser(registration, LoginUserId), "application/json");

        [HttpPost("UpdateUser")]
        public async Task<IActionResult> UpdateUser([FromBody] ModelLayer.DatabaseModels.Registration registration, long LoginUserId)
            => Content(await _login.UpdateUser(registration, LoginUserId), "application/json");

        [HttpGet("GetUserManagementData")]
        public async Task<IActionResult> GetUserManagementData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _login.GetUserManagementData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
