/*
 * Manages cluster records under api/MRRCluster via IMRRCluster and returns each service result as
 * JSON. Add takes the cluster's fields as query values, with MappingData as a single string.
 * Update takes a JSON body model plus those same fields.
 */
using System.Threading.Tasks;
using BusinessLayer.MRRCluster;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class MRRClusterController : ControllerBase
    {
        private readonly IMRRCluster _cluster;
        public MRRClusterController(IMRRCluster cluster) { _cluster = cluster; }

        [HttpPost("Add")]
        public async Task<IActionResult> Add(string ClusterName, string MappingData, bool IsActive, long registrationID)
            => Content(await _cluster.Add(ClusterName, MappingData, IsActive, registrationID), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long Id)
            => Content(await _cluster.GetDataById(Id), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long Id, long LoginUserId)
            => Content(await _cluster.Delete(Id, LoginUserId), "application/json");

        /// <summary>
        /// Every argument is forwarded to the service: the body model and the separate Id,
        /// ClusterName, MappingData, IsActive and registrationID query values. Which of these
        /// sources supplies the stored values is decided by the service.
        /// </summary>
        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.MRRCluster mRRCluster, long Id, string ClusterName, string MappingData, bool IsActive, long registrationID, long LoginUserId)
            => Content(await _cluster.Update(mRRCluster, Id, ClusterName, MappingData, IsActive, registrationID, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _cluster.List(), "application/json");

        /// <summary>
        /// Only the Id is bound here, and whatever GetMappingDataById returns for that cluster is
        /// passed through as JSON.
        /// </summary>
        [HttpGet("GetMappingDataById")]
        public async Task<IActionResult> GetMappingDataById(long Id)
            => Content(await _cluster.GetMappingDataById(Id), "application/json");
    }
}
