/*
 * Covers news, Tallazo news, articles and events through the shared ApiFactory, each as a chain of
 * add, duplicate refusal, update, read-back, paged search and soft delete. Items are added in a
 * set order so that title ordering and creation time yield known pages and latest-news lists.
 * Updates post back the JObject returned by Add after editing its fields, so the server receives
 * the row with its id. Several checks show that a deleted row leaves lists and searches and that
 * its URL can be taken again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    // News, Tallazo news, articles and events.
    public class NewsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        /// <summary>
        /// Per-test user id, sent as LoginUserId; the events test checks it is stored as
        /// ModifiedBy.
        /// </summary>
        private readonly long user;
        public NewsTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task NewsByUrlByIndustryAndLatestThree()
        {
            // Industry values come from the lookup endpoint, where Value 2 is expected to read
            // "Information Technology".
            Assert.Equal("Information Technology", (string)(await api.Get("/api/News/GetIndustryByParentId")).DataOf().Single(i => (int)i["Value"] == 2)["Text"]);
            // The first item is kept because its NewsId and CreatedDate feed the latest-news query
            // below.
            var first = (await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Care 0", NewsUrl = "care-0", Industry = 1, IsActive = true })).DataOf();
            foreach (var n in new[] { 1, 2, 3, 4 })
                await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = $"Care {n}", NewsUrl = $"care-{n}", Industry = 1, IsActive = true });
            // An item in a second industry gives the industry filter and the latest list something
            // to leave out.
            await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Cloud", NewsUrl = "cloud", Industry = 2, IsActive = true });
            // A repeated title is refused even with no URL sent, and the message echoes the title.
            Assert.Equal("Care 0 already exists.", (string)(await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Care 0" }))["ErrorMessage"]);

            Assert.Equal("Cloud", (string)(await api.Get("/api/News/GetNewsDataByUrl?Url=cloud")).DataOf()["NewsTitle"]);
            Assert.Equal("News not found.", (string)(await api.Get("/api/News/GetNewsDataByUrl?Url=none"))["ErrorMessage"]);
            // Five "Care" items sit in industry 1. Sorted by title in pages of 2 they split as
            // Care 0–1, Care 2–3, Care 4, so page 2 is Care 2 and Care 3 and the total is 5.
            var (page, total) = await api.GetPage("/api/News/GetNewsDataByIndustry?Industry=1&PageNumber=2&PageSize=2&OrderBy=NewsTitle&OrderDir=asc");
            Assert.Equal(5, total);
            Assert.Equal(new[] { "Care 2", "Care 3" }, page.Select(n => (string)n["NewsTitle"]));

            // Newer news of the same industry than the current item, latest first; works without any insights.
            var date = Uri.EscapeDataString(((DateTime)first["CreatedDate"]).ToString("o"));
            // The date is sent in round-trip ("o") format and URL-escaped, so characters such as
            // ':' and '+' reach the server intact.
            var latest = (await api.Get($"/api/News/GetNewsLatestList?currentItemId={first["NewsId"]}&industry=1&currentItemCreatedDate={date}")).DataOf();
            // Four industry-1 items are newer than Care 0, but only three come back, newest first,
            // so Care 1 is left out; Cloud is in another industry.
            Assert.Equal(new[] { "Care 4", "Care 3", "Care 2" }, latest.Select(n => (string)n["NewsTitle"]));
        }

        [Fact]
        public async Task NewsUpdateAndSoftDelete()
        {
            var news = (await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Merger", NewsUrl = "merger", IsActive = true })).DataOf();
            await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Taken", NewsUrl = "taken", IsActive = true });
            // Pointing the row at another item's URL is refused on update, just as a duplicate is
            // on add.
            news["NewsUrl"] = "taken";
            Assert.Equal("News Url already exists.", (string)(await api.Post($"/api/News/Update?LoginUserId={user}", news))["ErrorMessage"]);
            news["NewsUrl"] = "merger-closed";
            await api.Post($"/api/News/Update?LoginUserId={user}", news);
            Assert.Equal("merger-closed", (string)(await api.Get($"/api/News/GetNewsDataById?NewsId={news["NewsId"]}")).DataOf()["NewsUrl"]);

            // Delete succeeds once; a second delete of the same id reports failure.
            Assert.True((bool)(await api.Post($"/api/News/Delete?NewsId={news["NewsId"]}&LoginUserId={user}"))["IsSuccess"]);
            Assert.False((bool)(await api.Post($"/api/News/Delete?NewsId={news["NewsId"]}&LoginUserId={user}"))["IsSuccess"]);
            // List yields plain URL strings, so each element is compared with the URL itself.
            Assert.DoesNotContain((await api.Get("/api/News/List")).DataOf(), u => (string)u == "merger-closed");
            Assert.Equal(0, (await api.GetPage("/api/News/GetNewsData?SearchText=merger&PageNumber=1&PageSize=5")).TotalCount);
            // The deleted row's URL can be taken again, and lookup by URL then returns the new
            // item.
            await api.Post($"/api/News/Add?LoginUserId={user}", new { NewsTitle = "Merger reopened", NewsUrl = "merger-closed", IsActive = true });
            Assert.Equal("Merger reopened", (string)(await api.Get("/api/News/GetNewsDataByUrl?Url=merger-closed")).DataOf()["NewsTitle"]);
        }

        [Fact]
        public async Task TallazoNewsListsItsOwnRowsNotArticles()
        {
            // An article is added first so the Tallazo list can be shown to hold Tallazo rows and
            // not articles.
            await api.Post($"/api/Article/Add?LoginUserId={user}", new { Title = "An article", Url = "an-article", IsActive = true });
            var item = (await api.Post($"/api/TallazoNews/Add?LoginUserId={user}", new { Title = "Tallazo opens office", Url = "tallazo-office", IsActive = true })).DataOf();
            Assert.Equal(new[] { "Tallazo opens office" }, (await api.Get("/api/TallazoNews/List")).DataOf().Select(t => (string)t["Title"]));

            item["Title"] = "Tallazo opens Pune office";
            // The returned JObject, edited, is posted back whole as the update body.
            await api.Post($"/api/TallazoNews/Update?LoginUserId={user}", item);
            Assert.Equal("Tallazo opens Pune office", (string)(await api.Get($"/api/TallazoNews/GetDataById?TallazoNewsId={item["TallazoNewsId"]}")).DataOf()["Title"]);
            // The search ignores case: "pune" matches the new title.
            Assert.Equal(1, (await api.GetPage("/api/TallazoNews/GetTallazoNewsData?SearchText=pune&PageNumber=1&PageSize=5")).TotalCount);
            await api.Post($"/api/TallazoNews/Delete?TallazoNewsId={item["TallazoNewsId"]}&LoginUserId={user}");
            // After delete, the GetNewsData page of TallazoNews reports 0.
            Assert.Equal(0, (await api.GetPage("/api/TallazoNews/GetNewsData?SearchText=pune&PageNumber=1&PageSize=5")).TotalCount);
        }

        [Fact]
        public async Task ArticlesListOnlyActiveOnes()
        {
            // No IsActive is sent, so the article starts hidden from List.
            var hidden = (await api.Post($"/api/Article/Add?LoginUserId={user}", new { Title = "Hidden primer", Url = "hidden-primer" })).DataOf();
            await api.Post($"/api/Article/Add?LoginUserId={user}", new { Title = "Battery primer", Url = "battery-primer", IsActive = true });
            Assert.DoesNotContain((await api.Get("/api/Article/List")).DataOf(), a => (string)a["Title"] == "Hidden primer");

            // Taking another article's URL on update is refused.
            hidden["Url"] = "battery-primer";
            Assert.Equal("Article Url already exists.", (string)(await api.Post($"/api/Article/Update?LoginUserId={user}", hidden))["ErrorMessage"]);
            // Restoring its own URL and setting IsActive lets the update through, and the article
            // then shows in List.
            hidden["Url"] = "hidden-primer";
            hidden["IsActive"] = true;
            await api.Post($"/api/Article/Update?LoginUserId={user}", hidden);
            Assert.Contains((await api.Get("/api/Article/List")).DataOf(), a => (string)a["Title"] == "Hidden primer");

            // One of the two "primer" articles remains after this delete, so the search total is
            // 1.
            await api.Post($"/api/Article/Delete?ArticleID={hidden["ArticleID"]}&LoginUserId={user}");
            Assert.Equal(1, (await api.GetPage("/api/Article/GetCaseData?SearchText=primer&PageNumber=1&PageSize=5")).TotalCount);
        }

        [Fact]
        public async Task EventUpdateIsLoggedAgainstTheLoginUser()
        {
            var ev = (await api.Post($"/api/Events/Add?LoginUserId={user}", new { Title = "Energy summit", EventsUrl = "energy-summit", IsActive = true })).DataOf();
            // A repeated title is refused, and the message echoes it.
            Assert.Equal("Energy summit already exists.", (string)(await api.Post($"/api/Events/Add?LoginUserId={user}", new { Title = "Energy summit" }))["ErrorMessage"]);
            ev["Title"] = "Energy summit 2026";
            Assert.True((bool)(await api.Post($"/api/Events/Update?LoginUserId={user}", ev))["IsSuccess"]);
            // ModifiedBy holds the LoginUserId from the update call.
            Assert.Equal(user, (long)(await api.Get($"/api/Events/GetDataById?EventsId={ev["EventsId"]}")).DataOf()["ModifiedBy"]);
            // Single requires this to be the only event listed in the fixture.
            Assert.Equal("Energy summit 2026", (string)(await api.Get("/api/Events/List")).DataOf().Single()["Title"]);
            Assert.Equal(1, (await api.GetPage("/api/Events/GetEventsData?SearchText=summit&PageNumber=1&PageSize=5")).TotalCount);

            await api.Post($"/api/Events/Delete?EventsId={ev["EventsId"]}&LoginUserId={user}");
            // With no events left, List reports IsSuccess false rather than returning an empty
            // list.
            Assert.False((bool)(await api.Get("/api/Events/List"))["IsSuccess"]);
        }
    }
}
