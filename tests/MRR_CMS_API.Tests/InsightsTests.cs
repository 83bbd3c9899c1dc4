/*
 * Covers insight lookup by URL, paging by category, search, past items, uniqueness, update and
 * soft delete, plus testimonials and the home-page bundle. Categories and clients are seeded
 * directly, while insights and testimonials go through the API as the user made in the
 * constructor. An inactive insight is added alongside active ones, to show which reads skip it and
 * which still count it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;

namespace MRR_CMS_API.Tests
{
    // Insights, and the home-page bundle of testimonials, clients and insights.
    public class InsightsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public InsightsTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        /// <summary>
        /// Posts an insight whose InsightUrl is the title lower-cased with spaces turned to
        /// hyphens, so Solar five gets solar-five. Answers the saved insight.
        /// </summary>
        private async Task<Newtonsoft.Json.Linq.JToken> AddInsight(string title, long category, bool active = true)
            => (await api.Post($"/api/Insights/Add?LoginUserId={user}", new { InsightTitle = title, InsightUrl = title.ToLower().Replace(' ', '-'), CategoryID = category, IsActive = active })).DataOf();

        [Fact]
        public async Task InsightFoundByUrlByCategoryAndItsPastItems()
        {
            var solar = api.Seed(new Category()).CategoryId;
            var health = api.Seed(new Category()).CategoryId;
            foreach (var title in new[] { "Solar one", "Solar two", "Solar three", "Solar four" })
                await AddInsight(title, solar);
            await AddInsight("Solar draft", solar, active: false);
            await AddInsight("Clinic software", health);
            // Added last, Solar five is the newest of six solar insights, one of which is
            // inactive.
            var current = await AddInsight("Solar five", solar);

            var byUrl = (await api.Get("/api/Insights/GetInsightDataByUrl?Url=solar-five")).DataOf();
            Assert.Equal(((long)current["InsightID"], solar), ((long)byUrl["InsightID"], (long)byUrl["Category"]["CategoryId"]));
            // The inactive insight is not found by its URL.
            Assert.Equal("Insight not found.", (string)(await api.Get("/api/Insights/GetInsightDataByUrl?Url=solar-draft"))["ErrorMessage"]);

            // Five active solar insights count in the total. Ordered by title ascending, the first
            // page of 2 is Solar five, then Solar four.
            var (page, total) = await api.GetPage($"/api/Insights/GetInsightsDataByCategoryId?CategoryId={solar}&PageNumber=1&PageSize=2&OrderBy=InsightTitle&OrderDir=asc");
            Assert.Equal(5, total);
            Assert.Equal(new[] { "Solar five", "Solar four" }, page.Select(i => (string)i["InsightTitle"]));
            Assert.Equal(1, (await api.GetPage($"/api/Insights/GetInsightsDataByCategoryId?CategoryId={health}&PageNumber=1&PageSize=10")).TotalCount);
            // The general search counts six, the inactive draft included, and the upper-case text
            // still matches, so it ignores case.
            Assert.Equal(6, (await api.GetPage("/api/Insights/GetInsightsData?SearchText=SOLAR&PageNumber=1&PageSize=1")).TotalCount);

            // The created date is sent in round-trip format, escaped for the query string.
            var date = Uri.EscapeDataString(((DateTime)current["CreatedDate"]).ToString("o"));
            var past = (await api.Get($"/api/Insights/GetInsightPastList?currentItemId={current["InsightID"]}&CategoryId={solar}&currentItemCreatedDate={date}")).DataOf();
            // Past items leave out the current insight and the inactive draft, and come newest
            // first. Solar one, the oldest, is missing, so the list stops at three.
            Assert.Equal(new[] { "Solar four", "Solar three", "Solar two" }, past.Select(i => (string)i["InsightTitle"]));
        }

        [Fact]
        public async Task InsightRulesUpdateAndSoftDelete()
        {
            var category = api.Seed(new Category()).CategoryId;
            var insight = await AddInsight("Wind demand", category);
            await AddInsight("Wind supply", category);
            // A duplicate InsightUrl is refused even with a new title, and the URL itself opens
            // the message.
            Assert.Equal("wind-demand already exists.", (string)(await api.Post($"/api/Insights/Add?LoginUserId={user}", new { InsightTitle = "Other", InsightUrl = "wind-demand", CategoryID = category }))["ErrorMessage"]);

            insight["InsightTitle"] = "Wind supply";
            // Update refuses a title that another insight already has.
            Assert.Equal("Insight InsightTitle already exists.", (string)(await api.Post($"/api/Insights/Update?LoginUserId={user}", insight))["ErrorMessage"]);
            insight["InsightTitle"] = "Wind orders";
            insight["InsightUrl"] = "wind-orders";
            // CreatedBy is posted as 0, yet the saved row still has the user as CreatedBy, so the
            // posted value does not overwrite it.
            insight["CreatedBy"] = 0;
            var updated = (await api.Post($"/api/Insights/Update?LoginUserId={user}", insight)).DataOf();
            Assert.Equal((user, user), ((long)updated["ModifiedBy"], (long)updated["CreatedBy"]));
            Assert.Equal("Wind orders", (string)(await api.Get("/api/Insights/GetInsightDataByUrl?Url=wind-orders")).DataOf()["InsightTitle"]);
            Assert.Equal("Insight not found.", (string)(await api.Post($"/api/Insights/Update?LoginUserId={user}", new { InsightID = 9999, InsightTitle = "x", InsightUrl = "x" }))["ErrorMessage"]);

            Assert.True((bool)(await api.Post($"/api/Insights/Delete?InsightId={insight["InsightID"]}&LoginUserId={user}"))["IsSuccess"]);
            // After the soft delete, the lookup by id fails and List leaves the insight out.
            Assert.False((bool)(await api.Get($"/api/Insights/GetInsightsDataById?BlogID={insight["InsightID"]}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/Insights/List")).DataOf(), i => (string)i["InsightTitle"] == "Wind orders");
        }

        [Fact]
        public async Task TestimonialsAndHomePageBundle()
        {
            var category = api.Seed(new Category()).CategoryId;
            var client = api.Seed(new Clients()).ClientID;
            api.Seed(new Clients { IsValid = false });
            var mapped = api.Seed(new Clients()).ClientID;
            api.Seed(new CategoryClientMappings { CategoryId = category, ClientId = mapped });
            // Of the three seeded clients, the one with IsValid false is left out and the mapped
            // one is included. The ids are sorted descending only for the comparison.
            Assert.Equal(new[] { mapped, client }, (await api.Get("/api/Insights/GetOurClientList")).DataOf().Select(c => (long)c["ClientID"]).OrderByDescending(c => c));
            await AddInsight("Home insight", category);

            foreach (var name in new[] { "Asha", "Ben", "Chen", "Dana", "Eli", "Farah" })
                await api.Post($"/api/Testimonial/AddTestimonial?LoginUserId={user}", new { Name = name });
            // A repeated name is refused, with the message's leading space included.
            Assert.Equal(" Name already exists.", (string)(await api.Post($"/api/Testimonial/AddTestimonial?LoginUserId={user}", new { Name = "Asha" }))["ErrorMessage"]);
            var asha = (await api.GetPage("/api/Testimonial/GetTestimonialData?SearchText=asha&PageNumber=1&PageSize=5")).Rows.Single();
            asha["Name"] = "Asha K";
            // The row taken from the search page is posted back renamed, and the answer carries
            // the login user as ModifiedBy.
            Assert.Equal(user, (long)(await api.Post($"/api/Testimonial/UpdateTestimonial?LoginUserId={user}", asha)).DataOf()["ModifiedBy"]);
            var ben = (await api.GetPage("/api/Testimonial/GetTestimonialData?SearchText=ben&PageNumber=1&PageSize=5")).Rows.Single();
            Assert.True((bool)(await api.Post($"/api/Testimonial/DeleteTestimonial?LoginUserID={user}&TestimonialId={ben["TestimonialId"]}"))["IsSuccess"]);
            // Six added minus the one deleted leaves five listed.
            Assert.Equal(5, (await api.Get("/api/Testimonial/ListOfTestimonial")).DataOf().Count());

            var home = (await api.Get("/api/Testimonial/GetHomePageData")).DataOf();
            // The expected order puts the renamed first testimonial first, then the rest in
            // reverse order of adding, from the sixth down to the third, with the deleted second
            // one gone.
            Assert.Equal(new[] { "Asha K", "Farah", "Eli", "Dana", "Chen" }, home["Testimonials"].Select(t => (string)t["Name"]));
            // Without a category, both valid clients are in the bundle. With CategoryId, only the
            // mapped client is.
            Assert.Equal(2, home["Client"].Count());
            Assert.Equal("Home insight", (string)home["Insights"].First()["InsightTitle"]);
            Assert.Equal(mapped, (long)(await api.Get($"/api/Testimonial/GetHomePageData?CategoryId={category}")).DataOf()["Client"].Single()["ClientID"]);
        }
    }
}
