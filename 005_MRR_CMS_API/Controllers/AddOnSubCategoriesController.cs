using System.Threading.Tasks;
using BusinessLayer.AddOnSubCategories;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AddOnSubCategoriesController : ControllerBase
    {
        private readonly IAddOnSubCategories _addOnSubCategories;
        public AddOnSubCategoriesController(IAddOnSubCategories addOnSubCategories) { _addOnSubCategories = addOnSubCategories; }

        [HttpPost("AddAddOnSubCategory")]
        public async Task<IActionResult> AddAddOnSubCategory(string Title, string Description, string Price, string FileUrl, long LoginUserID, long CategoryId)
            => Content(await _addOnSubCategories.AddAddOnSubCategory(Title, Description, Price, FileUrl, LoginUserID, CategoryId), "application/json");

        [HttpPost("UpdateAddOnSubCategory")]
        public async Task<IActionResult> UpdateAddOnSubCategory(long Id, string Title, string Description, string Price, string FileUrl, long LoginUserID, long CategoryId)
            => Content(await _addOnSubCategories.UpdateAddOnSubCategory(Id, Title, Description, Price, FileUrl, LoginUserID, CategoryId), "application/json");

        [HttpGet("GetAddOnSubCategoryById")]
        public async Task<IActionResult> GetAddOnSubCategoryById(long Id)
            => Content(await _addOnSubCategories.GetAddOnSubCategoryById(Id), "application/json");

        [HttpPost("DeleteAddOnSubCategory")]
        public async Task<IActionResult> DeleteAddOnSubCategory(long LoginUserID, long Id)
            => Content(await _addOnSubCategories.DeleteAddOnSubCategory(LoginUserID, Id), "application/json");

        [HttpGet("ListOfAddOnSubCategory")]
        public async Task<IActionResult> ListOfAddOnSubCategory()
            => Content(await _addOnSubCategories.ListOfAddOnSubCategory(), "application/json");

        [HttpGet("GetAddOnSubCategoryData")]
        public async Task<IActionResult> GetAddOnSubCategoryData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _addOnSubCategories.GetAddOnSubCategoryData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
