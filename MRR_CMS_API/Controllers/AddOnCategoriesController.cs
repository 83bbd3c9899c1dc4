/*
 * Exposes add-on category operations at api/AddOnCategories, passing each request to
 * IAddOnCategories. The service returns ready-made JSON strings, which are written to the response
 * unchanged. Only the paged listing builds its response body here, from the tuple the service
 * returns.
 */
using System.Threading.Tasks;
using BusinessLayer.AddOnCategories;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AddOnCategoriesController : ControllerBase
    {
        private readonly IAddOnCategories _addOnCategories;
        public AddOnCategoriesController(IAddOnCategories addOnCategories) { _addOnCategories = addOnCategories; }

        /// <summary>
        /// Under [ApiController], simple parameters with no binding attribute come from the query
        /// string, so Title and LoginUserID are read from the URL even on this POST.
        /// </summary>
        [HttpPost("AddAddOnCategory")]
        public IActionResult AddAddOnCategory(string Title, long LoginUserID)
            => Content(_addOnCategories.AddAddOnCategory(Title, LoginUserID), "application/json");

        [HttpPost("UpdateAddOnCategory")]
        public IActionResult UpdateAddOnCategory(long Id, string Title, long LoginUserID)
            => Content(_addOnCategories.UpdateAddOnCategory(Id, Title, LoginUserID), "application/json");

        [HttpGet("GetAddOnCategoryById")]
        public IActionResult GetAddOnCategoryById(long Id)
            => Content(_addOnCategories.GetAddOnCategoryById(Id), "application/json");

        [HttpPost("DeleteAddOnCategory")]
        public IActionResult DeleteAddOnCategory(long LoginUserID, long Id)
            => Content(_addOnCategories.DeleteAddOnCategory(LoginUserID, Id), "application/json");

        [HttpGet("ListOfAddOnCategory")]
        public IActionResult ListOfAddOnCategory()
            => Content(_addOnCategories.ListOfAddOnCategory(), "application/json");

        [HttpGet("GetAddOnCategoriesData")]
        public async Task<IActionResult> GetAddOnCategoriesData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _addOnCategories.GetAddOnCategoriesData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            // Item1 is the page of rows and Item2 the total count of matching rows. A client can
            // work out the page count from them: for example, TotalCount 45 with PageSize 10 gives
            // 5 pages.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
