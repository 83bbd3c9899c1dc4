/*
 * Walks the site map URL endpoints through add, update, delete, listing and search. It then checks
 * the answers for the unknown id 999.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class SiteMapTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public SiteMapTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task UrlsAddedEditedAndSoftDeleted()
        {
            var reports = (await api.Post("/api/SiteMap/AddSiteMap", new { Url = "https://mrr.example/reports", ModifiedBy = user })).DataOf();
            var blogs = (await api.Post("/api/SiteMap/AddSiteMap", new { Url = "https://mrr.example/blogs", ModifiedBy = user })).DataOf();
            blogs["Url"] = "https://mrr.example/insights";
            // Sends back the object returned on add with a new Url, so SiteMapId selects the row
            // to change.
            await api.Post("/api/SiteMap/Update", blogs);
            Assert.Equal("https://mrr.example/insights", (string)(await api.Get($"/api/SiteMap/GetDataById?Id={blogs["SiteMapId"]}")).DataOf()["Url"]);

            Assert.True((bool)(await api.Post($"/api/SiteMap/Delete?Id={reports["SiteMapId"]}"))["IsSuccess"]);
            // Single requires the deleted row to be left out of List, with no other site map rows
            // in the fixture database.
            Assert.Equal("https://mrr.example/insights", (string)(await api.Get("/api/SiteMap/List")).DataOf().Single()["Url"]);
            // The uppercase search text still matches, so search ignores case, and the deleted
            // reports URL is not counted.
            Assert.Equal(1, (await api.GetPage("/api/SiteMap/GetSiteMapData?SearchText=MRR.EXAMPLE&PageNumber=1&PageSize=10")).TotalCount);

            Assert.Equal("SiteMap not found.", (string)(await api.Get("/api/SiteMap/GetDataById?Id=999"))["ErrorMessage"]);
            Assert.Equal("Url not found.", (string)(await api.Post("/api/SiteMap/Delete?Id=999"))["ErrorMessage"]);
            Assert.False((bool)(await api.Post("/api/SiteMap/Update", new { SiteMapId = 999, Url = "x" }))["IsSuccess"]);
        }
    }
}
