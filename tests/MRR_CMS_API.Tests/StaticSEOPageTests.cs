/*
 * Checks that SEO data for a static page is keyed by PageId. Adding for a PageId that already has
 * a row updates that row instead of adding another.
 */
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class StaticSEOPageTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public StaticSEOPageTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task SeoOfAPageIsUpsertedByPageId()
        {
            // Run before any add, since page 4 must still have no row for this not-found answer.
            Assert.Equal("seo not found.", (string)(await api.Get("/api/StaticSEOPage/GetSEODataById?PageId=4"))["ErrorMessage"]);
            var first = (await api.Post("/api/StaticSEOPage/AddStaticPageSEO", new { PageId = 4, MetaTitle = "About us", IsIndex = true, ModifiedBy = user })).DataOf();
            await api.Post("/api/StaticSEOPage/AddStaticPageSEO", new { PageId = 5, MetaTitle = "Contact", ModifiedBy = user });
            var second = (await api.Post("/api/StaticSEOPage/AddStaticPageSEO",
                new { PageId = 4, MetaTitle = "About MRR", CanonicalUrl = "https://mrr.example/about", IsIndex = false, IsFollow = true })).DataOf();
            // The matching StaticSEOId shows that the second add updated the first row. The reads
            // below show its fields were replaced, with IsIndex going from true to false, while
            // page 5 kept its own title.
            Assert.Equal((long)first["StaticSEOId"], (long)second["StaticSEOId"]);

            var read = (await api.Get("/api/StaticSEOPage/GetSEODataById?PageId=4")).DataOf();
            Assert.Equal("About MRR", (string)read["MetaTitle"]);
            Assert.Equal("https://mrr.example/about", (string)read["CanonicalUrl"]);
            Assert.False((bool)read["IsIndex"]);
            Assert.Equal("Contact", (string)(await api.Get("/api/StaticSEOPage/GetSEODataById?PageId=5")).DataOf()["MetaTitle"]);
        }
    }
}
