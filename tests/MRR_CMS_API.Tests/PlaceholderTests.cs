/*
 * Checks the Placeholder endpoints through the shared ApiFactory. The first test covers add with
 * duplicate refusal, case-insensitive search with paging, update, lookup by id, delete and
 * listing; the second covers the not-found replies for an unknown id.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class PlaceholderTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public PlaceholderTests(ApiFactory api) { this.api = api; }

        [Fact]
        public async Task AddUpdateDeleteListAndPage()
        {
            // The user is made inside the test because the not-found test needs none.
            var user = api.AddUser();
            // In an interpolated string each doubled brace yields one brace, so the Text sent is
            // "{{Region}}".
            Assert.True((bool)(await api.Post($"/api/Placeholder/Add?Text={{{{Region}}}}&Value=Europe&LoginUserId={user}"))["IsSuccess"]);
            Assert.True((bool)(await api.Post($"/api/Placeholder/Add?Text={{{{Year}}}}&Value=2030&LoginUserId={user}"))["IsSuccess"]);

            // The same Text with a different Value is refused.
            var duplicate = await api.Post($"/api/Placeholder/Add?Text={{{{Region}}}}&Value=Asia&LoginUserId={user}");
            Assert.False((bool)duplicate["IsSuccess"]);
            Assert.Equal("Text already exists.", (string)duplicate["ErrorMessage"]);

            // "region" finds "{{Region}}" despite the case difference, giving one match.
            var (rows, total) = await api.GetPage("/api/Placeholder/GetPlaceholderData?SearchText=region&PageNumber=1&PageSize=10&OrderBy=Text&OrderDir=asc");
            Assert.Equal(1, total);
            var id = (long)rows[0]["PlaceholderId"];

            Assert.True((bool)(await api.Post($"/api/Placeholder/Update?PlaceholderId={id}&Text={{{{Region}}}}&Value=Africa&LoginUserId={user}"))["IsSuccess"]);
            Assert.Equal("Africa", (string)(await api.Get($"/api/Placeholder/GetPlaceholderById?Id={id}")).DataOf()["Value"]);

            Assert.True((bool)(await api.Post($"/api/Placeholder/Delete?Id={id}&LoginUserId={user}"))["IsSuccess"]);
            var list = (await api.Get("/api/Placeholder/List")).DataOf();
            // After delete, only "{{Year}}" remains listed.
            Assert.Equal(new[] { "{{Year}}" }, list.Select(p => (string)p["Text"]));
        }

        [Fact]
        public async Task UnknownPlaceholderIsNotFound()
        {
            // Update and delete word their not-found messages differently ("Placeholder" and
            // "Placeholders"), and both texts are pinned.
            Assert.Equal("Placeholder not found.", (string)(await api.Post("/api/Placeholder/Update?PlaceholderId=999&Text=x&Value=y&LoginUserId=1"))["ErrorMessage"]);
            Assert.Equal("Placeholders not found.", (string)(await api.Post("/api/Placeholder/Delete?Id=999&LoginUserId=1"))["ErrorMessage"]);
        }
    }
}
