/*
 * Tests FAQ add, bulk add, update, paging, lookup by report and soft delete. FAQs are posted with
 * Placeholder-prefixed heading and content. The stored FaqHeading and FaqContent carry those texts
 * with any registered placeholder token replaced by its value. Each test writes as the user made
 * in the constructor.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class FaqsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public FaqsTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task AddReplacesPlaceholderTokens()
        {
            // Registers the token [[Market]] with the value Solar. Both the add and the update
            // below expand it.
            await api.Post($"/api/Placeholder/Add?Text=[[Market]]&Value=Solar&LoginUserId={user}");
            var added = await api.Post($"/api/Faqs/Add?LoginUserId={user}",
                new { PlaceholderFaqHeading = "What drives the [[Market]] market?", PlaceholderFaqContent = "[[Market]] demand.", ContentId = 7, TypeId = 3 });
            var faq = added.DataOf();
            Assert.Equal("What drives the Solar market?", (string)faq["FaqHeading"]);
            Assert.Equal("Solar demand.", (string)faq["FaqContent"]);

            faq["PlaceholderFaqHeading"] = "Who leads the [[Market]] market?";
            // The whole returned FAQ is posted back with only the placeholder heading changed. The
            // heading is expanded again on update, and GetDataById returns the expanded text.
            var updated = (await api.Post($"/api/Faqs/Update?LoginUserId={user}", faq)).DataOf();
            Assert.Equal("Who leads the Solar market?", (string)updated["FaqHeading"]);
            Assert.Equal("Who leads the Solar market?", (string)(await api.Get($"/api/Faqs/GetDataById?Id={faq["PCRFaqId"]}")).DataOf()["FaqHeading"]);
        }

        [Fact]
        public async Task BulkAddListPageAndReportFaqs()
        {
            await api.Post($"/api/Faqs/AddFaqList?LoginUserId={user}", new[]
            {
                new { PlaceholderFaqHeading = "Bulk alpha", PlaceholderFaqContent = "a", ContentId = 42, TypeId = 3 },
                new { PlaceholderFaqHeading = "Bulk beta", PlaceholderFaqContent = "b", ContentId = 42, TypeId = 3 },
                new { PlaceholderFaqHeading = "Bulk gamma", PlaceholderFaqContent = "c", ContentId = 43, TypeId = 3 },
            });
            // Three rows match bulk. Ordered by heading ascending, page 2 of size 2 holds only the
            // third, Bulk gamma, while the total still counts all 3.
            var (rows, total) = await api.GetPage("/api/Faqs/GetFaqsData?SearchText=bulk&PageNumber=2&PageSize=2&OrderBy=FaqHeading&OrderDir=asc");
            Assert.Equal(3, total);
            Assert.Equal("Bulk gamma", (string)rows.Single()["FaqHeading"]);

            // ContentId 42 ties two FAQs to the report, and the third, with 43, is left out. The
            // headings are sorted here because their order is not asserted.
            var ofReport = (await api.Get("/api/Faqs/GetDataListByReportId?Id=42")).DataOf();
            Assert.Equal(new[] { "Bulk alpha", "Bulk beta" }, ofReport.Select(f => (string)f["FaqHeading"]).OrderBy(h => h));
        }

        [Fact]
        public async Task SoftDeleteHidesAndUnknownIsNotFound()
        {
            var id = (long)(await api.Post($"/api/Faqs/Add?LoginUserId={user}", new { PlaceholderFaqHeading = "Doomed", PlaceholderFaqContent = "x" })).DataOf()["PCRFaqId"];
            Assert.True((bool)(await api.Post($"/api/Faqs/Delete?Id={id}&LoginUserId={user}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/Faqs/List")).DataOf(), f => (long)f["PCRFaqId"] == id);
            Assert.Equal(0, (await api.GetPage("/api/Faqs/GetFaqsData?SearchText=doomed&PageNumber=1&PageSize=10")).TotalCount);

            Assert.Equal("Faqs not found.", (string)(await api.Get("/api/Faqs/GetDataById?Id=9999"))["ErrorMessage"]);
            Assert.Equal("Faq not found.", (string)(await api.Post($"/api/Faqs/Delete?Id=9999&LoginUserId={user}"))["ErrorMessage"]);
            // An update of an unknown id is checked only through IsSuccess false.
            Assert.False((bool)(await api.Post($"/api/Faqs/Update?LoginUserId={user}", new { PCRFaqId = 9999, PlaceholderFaqHeading = "x" }))["IsSuccess"]);
        }
    }
}
