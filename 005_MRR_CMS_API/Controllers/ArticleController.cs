using System.Threading.Tasks;
using BusinessLayer.Article;
using Microsoft.AspNetCore.Mvc;

namespace MRR_CMS_API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class ArticleController : ControllerBase
    {
        private readonly IArticle _article;
        public ArticleController(IArticle article) { _article = article; }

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
            var result = await _article.GetCaseData(SearchText, PageNumber, PageSize, OrderBy, OrderDir);
            return Ok(new { Data = result.Item1, TotalCount = result.Item2 });
        }
    }
}
