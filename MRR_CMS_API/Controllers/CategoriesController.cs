/*
 * Serves category management under api/Categories: create, update, delete, parent/child lookups,
 * client-to-category mapping, paged search and a file upload, all delegated to ICategories. Some
 * actions call the service synchronously and others await it, but both kinds return the service's
 * string unchanged as an application/json body. The upload action is the one place the controller
 * reads a service reply itself. It deserializes that reply into ResponseModel to choose between
 * returning the uploaded URL and returning the service's JSON.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BusinessLayer.Categories;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class CategoriesController : ControllerBase
    {
        private readonly ICategories _categories;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public CategoriesController(ICategories categories, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _categories = categories; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        [HttpPost("AddCategory")]
        public IActionResult AddCategory([FromBody] Category category, long LoginUserID)
            => Content(_categories.AddCategory(category, LoginUserID), "application/json");

        [HttpGet("GetClientCategoryMapping")]
        public async Task<IActionResult> GetClientCategoryMapping(long CategoryId)
            => Content(await _categories.GetClientCategoryMapping(CategoryId), "application/json");

        /// <summary>
        /// CategoryId, ClientId and IsSelected all come from the query string and are passed
        /// through as given; what IsSelected changes is decided inside the service.
        /// </summary>
        [HttpPost("AddClientCategoryMapping")]
        public async Task<IActionResult> AddClientCategoryMapping(long CategoryId, long ClientId, bool IsSelected)
            => Content(await _categories.AddClientCategoryMapping(CategoryId, ClientId, IsSelected), "application/json");

        [HttpPost("UpdateCategory")]
        public IActionResult UpdateCategory([FromBody] Category category, long LoginUserID)
            => Content(_categories.UpdateCategory(category, LoginUserID), "application/json");

        [HttpGet("GetCategoryById")]
        public IActionResult GetCategoryById(long CategoryId)
            => Content(_categories.GetCategoryById(CategoryId), "application/json");

        [HttpGet("GetAllCategoriesformultiselect")]
        public IActionResult GetAllCategoriesformultiselect()
            => Content(_categories.GetAllCategoriesformultiselect(), "application/json");

        [HttpGet("GetCategoryByParentId")]
        public IActionResult GetCategoryByParentId(long ParentId)
            => Content(_categories.GetCategoryByParentId(ParentId), "application/json");

        /// <summary>
        /// Parameters bind by name from the query string, so listing the login user before the
        /// category id has no effect on callers. The service call keeps that same order.
        /// </summary>
        [HttpPost("DeleteCategory")]
        public IActionResult DeleteCategory(long LoginUserID, long CategoryId)
            => Content(_categories.DeleteCategory(LoginUserID, CategoryId), "application/json");

        /// <summary>
        /// SearchText, paging and ordering values are forwarded without any checks, so rules such
        /// as a zero PageSize or an unknown OrderBy column are left to the service. Its tuple is
        /// reshaped into Data and TotalCount.
        /// </summary>
        [HttpGet("GetCategroryData")]
        public async Task<IActionResult> GetCategroryData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            var result = await _categories.GetCategroryData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpGet("ListOfCategory")]
        public IActionResult ListOfCategory()
            => Content(_categories.ListOfCategory(), "application/json");

        [HttpGet("GetCategoryListData")]
        public IActionResult GetCategoryListData()
            => Content(_categories.GetCategoryListData(), "application/json");

        [HttpGet("IndustriesList")]
        public async Task<IActionResult> IndustriesList()
            => Content(await _categories.IndustriesList(), "application/json");

        /// <summary>
        /// The single (fieldName, url) pair is wrapped in a list because MapCategoryFileUrl takes a
        /// list of field/value tuples. The reply is parsed as ResponseModel. When IsSuccess is true
        /// the caller gets just the URL; otherwise the service's JSON is returned as it is, so its
        /// detail reaches the client.
        /// </summary>
        [HttpPost("MapCategoryFileUrl")]
        public IActionResult MapCategoryFileUrl([FromForm] IFormFile file, long CategoryId, string fieldName)
        {
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "categories");
            var answer = _categories.MapCategoryFileUrl(CategoryId, new List<Tuple<string, string>> { Tuple.Create(fieldName, url) });
            return JsonConvert.DeserializeObject<ResponseModel>(answer).IsSuccess ? Ok(url) : Content(answer, "application/json");
        }
    }
}
