/*
 * Manages client records under api/Clients through IClients, and accepts a file upload whose URL
 * is then stored against a client. Every action returns the service's string as JSON except the
 * paged query, which wraps the service's tuple into Data and TotalCount.
 */
using System.Threading.Tasks;
using BusinessLayer.Clients;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClientsController : ControllerBase
    {
        private readonly IClients _clients;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public ClientsController(IClients clients, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _clients = clients; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("AddClient")]
        public async Task<IActionResult> AddClient([FromBody] ModelLayer.DatabaseModels.Clients clients, long LoginUserId)
            => Content(await _clients.AddClient(clients, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long ClientID)
            => Content(await _clients.GetDataById(ClientID), "application/json");

        /// <summary>
        /// Despite the action's name, its parameter is a CategoryId, and that value is what goes to
        /// GetClientDataById.
        /// </summary>
        [HttpGet("GetClientDataById")]
        public async Task<IActionResult> GetClientDataById(long CategoryId)
            => Content(await _clients.GetClientDataById(CategoryId), "application/json");

        [HttpGet("ClientList")]
        public async Task<IActionResult> ClientList()
            => Content(await _clients.ClientList(), "application/json");

        /// <summary>
        /// This is the only synchronous action here, so the service's string is returned directly
        /// rather than awaited.
        /// </summary>
        [HttpPost("DeleteClient")]
        public IActionResult DeleteClient(long LoginUserID, long ClientID)
            => Content(_clients.DeleteClient(LoginUserID, ClientID), "application/json");

        [HttpPost("UpdateClient")]
        public async Task<IActionResult> UpdateClient([FromBody] ModelLayer.DatabaseModels.Clients clients, long LoginUserId)
            => Content(await _clients.UpdateClient(clients, LoginUserId), "application/json");

        [HttpGet("GetClientsData")]
        public async Task<IActionResult> GetClientsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _clients.GetClientsData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        /// <summary>
        /// Unlike the case-study and insight uploads, this action takes no fieldName. The URL from
        /// the "clients" upload is handed to MapFileUrl with only the client id, then returned as
        /// the response.
        /// </summary>
        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long ClientID)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "clients");
            _clients.MapFileUrl(ClientID, url);
            return Ok(url);
        }
    }
}
