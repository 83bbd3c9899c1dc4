using System.Threading.Tasks;
using BusinessLayer.Clients;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ClientsController : ControllerBase
    {
        private readonly IClients _clients;
        public ClientsController(IClients clients) { _clients = clients; }

        [HttpPost("AddClient")]
        public async Task<IActionResult> AddClient([FromBody] ModelLayer.DatabaseModels.Clients clients, long LoginUserId)
            => Content(await _clients.AddClient(clients, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long ClientID)
            => Content(await _clients.GetDataById(ClientID), "application/json");

        [HttpGet("GetClientDataById")]
        public async Task<IActionResult> GetClientDataById(long CategoryId)
            => Content(await _clients.GetClientDataById(CategoryId), "application/json");

        [HttpGet("ClientList")]
        public async Task<IActionResult> ClientList()
            => Content(await _clients.ClientList(), "application/json");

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
    }
}
