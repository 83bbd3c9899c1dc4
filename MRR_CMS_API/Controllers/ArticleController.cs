/*
 * Routes article requests at api/Article to IArticle. Add and Update read the whole Article model
 * from the JSON body, while LoginUserId comes from the query string. Reads and deletes take
 * ArticleID from the query. Service results are JSON strings passed through as the response body.
 * MapFileUrl uploads a form file to AWS storage before saving its URL on the article.
 */
using System.Threading.Tasks;
using BusinessLayer.Article;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ArticleController : ControllerBase
    {
        private readonly IArticle _article;
        private readonly IFileUpload _fileUpload;
        private readonly IOptions<FileUploadOptions> _fileUploadOptions;
        public ArticleController(IArticle article, IFileUpload fileUpload, IOptions<FileUploadOptions> fileUploadOptions) { _article = article; _fileUpload = fileUpload; _fileUploadOptions = fileUploadOptions; }

        /// <summary>
        /// Only the model is [FromBody], because an action can bind just one parameter from the
        /// request body, so the user id has to travel in the URL.
        /// </summary>
        [HttpPost("Add")]
        public async Task<IActionResult> Add([FromBody] ModelLayer.DatabaseModels.Article article, long LoginUserId)
            => Content(await _article.Add(article, LoginUserId), "application/json");

        [HttpGet("GetDataById")]
        public async Task<IActionResult> GetDataById(long ArticleID)
            => Content(await _article.GetDataById(ArticleID), "application/json");

        [HttpPost("Delete")]
        public async Task<IActionResult> Delete(long ArticleID, long LoginUserId)
            => Content(await _article.Delete(ArticleID, LoginUserId), "application/json");

        [HttpPost("Update")]
        public async Task<IActionResult> Update([FromBody] ModelLayer.DatabaseModels.Article article, long LoginUserId)
            => Content(await _article.Update(article, LoginUserId), "application/json");

        [HttpGet("List")]
        public async Task<IActionResult> List()
            => Content(await _article.List(), "application/json");

        [HttpGet("GetCaseData")]
        public async Task<IActionResult> GetCaseData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            // Item1 and Item2 of the service's tuple become Data and TotalCount in the response.
            var result = await _article.GetCaseData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }

        [HttpPost("MapFileUrl")]
        public IActionResult MapFileUrl([FromForm] IFormFile file, long ArticleID)
        {
            // The upload comes before the mapping call, so if MapFileUrl fails, the uploaded file
            // is left without a saved reference.
            var url = _fileUpload.UploadToAWS(file, _fileUploadOptions, "article");
            _article.MapFileUrl(ArticleID, url);
            return Ok(url);
        }
    }
}
