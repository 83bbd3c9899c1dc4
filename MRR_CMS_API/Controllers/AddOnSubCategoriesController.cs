/*
 * Exposes add-on sub-category operations at api/AddOnSubCategories through IAddOnSubCategories,
 * writing the service's JSON strings straight to the response. Images are handled in two ways. The
 * add and update calls take FileUrl as a plain string. MapFileUrlWithAddOnSubCategory uploads a
 * form file to AWS storage and then records the returned URL on an existing row.
 */
using System.Threading.Tasks;
using BusinessLayer.AddOnSubCategories;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class AddOnSubCategoriesController : ControllerBase
    {
        private readonly IAddOnSubCategories _addOnSubCategories;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public AddOnSubCategoriesController(IAddOnSubCategories addOnSubCategories, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _addOnSubCategories = addOnSubCategories; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// Price arrives as a string rather than a number, and every scalar here, FileUrl included,
        /// binds from the query string, not the body.
        /// </summary>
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
            // Puts the service's (rows, total) tuple into one object, so the client gets both the
            // page and the count for paging in a single response.
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrlWithAddOnSubCategory")]
        public IActionResult MapFileUrlWithAddOnSubCategory([FromForm] IFormFile file, long Id)
        {
            // The upload runs before the database update. If the mapping call throws, the file is
            // already uploaded but its URL is not saved on the row.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "addonsubcategories");
            _addOnSubCategories.MapFileUrlWithAddOnSubCategory(Id, url);
            // The response carries the same URL that was just saved on the row.
            return Ok(url);
        }
    }
}
