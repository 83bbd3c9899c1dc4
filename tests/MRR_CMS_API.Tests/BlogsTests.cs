/*
 * Checks over HTTP that blog and case-study titles and URLs stay unique and that each URL maps to
 * its row with the right Type. It also checks that updates and deletes move or drop that mapping,
 * and that the website sees only published blogs. The four tests share one database through the
 * class fixture, so each uses its own titles and URLs, and a search such as 'page' matches only
 * its own test's rows.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    // Blogs and case studies: content whose URL is also held in URLMapping.
    public class BlogsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public BlogsTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task BlogWithTakenTitleOrUrlIsRefusedAndUrlMapsToBlog()
        {
            // Add answers with the new blog as Data, which gives its BlogID. BlogStatus 2 is the
            // state the website-listing test treats as published.
            var id = (long)(await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Solar outlook", BlogUrl = "solar-outlook", BlogStatus = 2, IsActive = true })).DataOf()["BlogID"];
            var takenUrl = await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Wind outlook", BlogUrl = "solar-outlook" });
            Assert.False((bool)takenUrl["IsSuccess"]);
            // A taken URL is named in the error itself, the way a taken title is in the next call.
            Assert.Equal("solar-outlook already exists.", (string)takenUrl["ErrorMessage"]);
            Assert.Equal("Solar outlook already exists.", (string)(await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Solar outlook", BlogUrl = "other" }))["ErrorMessage"]);

            var mapping = (await api.Get("/api/Blogs/GetURLMappingByUrl?Url=solar-outlook")).DataOf();
            // The new URL's mapping must read Type 1 and the blog's own id.
            Assert.Equal((1, id), ((int)mapping["Type"], (long)mapping["TypeId"]));
            Assert.Equal("Solar outlook", (string)(await api.Get($"/api/Blogs/GetBlogsDataById?BlogID={id}")).DataOf()["BlogTitle"]);
        }

        [Fact]
        public async Task UpdateMovesTheUrlMappingAndSoftDeleteDropsIt()
        {
            var blog = (await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Grid news", BlogUrl = "grid-news", BlogStatus = 2, IsActive = true })).DataOf();
            // A second blog owns the title the first one is then renamed to. Update words its
            // duplicate error differently from Add.
            await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Taken title", BlogUrl = "taken-title" });
            blog["BlogTitle"] = "Taken title";
            Assert.Equal("Blog BlogTitle already exists.", (string)(await api.Post($"/api/Blogs/Update?LoginUserId={user}", blog))["ErrorMessage"]);

            blog["BlogTitle"] = "Grid news 2";
            blog["BlogUrl"] = "grid-news-2";
            Assert.True((bool)(await api.Post($"/api/Blogs/Update?LoginUserId={user}", blog))["IsSuccess"]);
            // After the rename the old URL no longer resolves, and the new one points at the same
            // blog id.
            Assert.False((bool)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=grid-news"))["IsSuccess"]);
            Assert.Equal((long)blog["BlogID"], (long)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=grid-news-2")).DataOf()["TypeId"]);

            // After the delete, neither the URL mapping nor the blog can be read back. The read
            // answers 'Blogs not found.' and the delete of an unknown id answers 'Blog not
            // found.'.
            Assert.True((bool)(await api.Post($"/api/Blogs/Delete?BlogId={blog["BlogID"]}&LoginUserId={user}"))["IsSuccess"]);
            Assert.False((bool)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=grid-news-2"))["IsSuccess"]);
            Assert.Equal("Blogs not found.", (string)(await api.Get($"/api/Blogs/GetBlogsDataById?BlogID={blog["BlogID"]}"))["ErrorMessage"]);
            Assert.Equal("Blog not found.", (string)(await api.Post($"/api/Blogs/Delete?BlogId=9999&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task WebsiteSeesOnlyPublishedBlogs()
        {
            await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Page published", BlogUrl = "page-published", BlogStatus = 2, IsActive = true });
            await api.Post($"/api/Blogs/Add?LoginUserId={user}", new { BlogTitle = "Page draft", BlogUrl = "page-draft", BlogStatus = 1, IsActive = true });
            // Only the row with BlogStatus 2 counts for the website search, so its total is 1.
            var (site, siteTotal) = await api.GetPage("/api/Blogs/GetBlogDataForFrontend?SearchText=page&PageNumber=1&PageSize=10");
            Assert.Equal(1, siteTotal);
            Assert.Equal("Page published", (string)site.Single()["BlogTitle"]);
            // The admin search counts the draft too. Ordered by title, Page draft comes before
            // Page published, so page 2 of size 1 holds the published one.
            var (cms, cmsTotal) = await api.GetPage("/api/Blogs/GetBlogData?SearchText=page&PageNumber=2&PageSize=1&OrderBy=BlogTitle&OrderDir=asc");
            Assert.Equal(2, cmsTotal);
            Assert.Equal("Page published", (string)cms.Single()["BlogTitle"]);
            // List leaves drafts out, while the dropdown includes them.
            Assert.DoesNotContain((await api.Get("/api/Blogs/List")).DataOf(), b => (string)b["BlogTitle"] == "Page draft");
            Assert.Contains((await api.Get("/api/Blogs/GetBlogsDropdown")).DataOf(), b => (string)b["BlogTitle"] == "Page draft");
        }

        [Fact]
        public async Task CaseStudyKeepsItsUrlMapping()
        {
            var study = (await api.Post($"/api/CaseStudy/Add?LoginUserId={user}", new { Title = "Utility cuts costs", Url = "utility-cuts", IsActive = true })).DataOf();
            Assert.Equal("utility-cuts already exists.", (string)(await api.Post($"/api/CaseStudy/Add?LoginUserId={user}", new { Title = "Other", Url = "utility-cuts" }))["ErrorMessage"]);
            // Case studies share the URL table with blogs under Type 3, so the blogs route
            // resolves their URLs too.
            Assert.Equal(3, (int)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=utility-cuts")).DataOf()["Type"]);

            study["Url"] = "utility-cuts-costs";
            Assert.True((bool)(await api.Post($"/api/CaseStudy/Update?LoginUserId={user}", study))["IsSuccess"]);
            Assert.Equal((long)study["CaseStudyID"], (long)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=utility-cuts-costs")).DataOf()["TypeId"]);
            Assert.Equal("utility-cuts-costs", (string)(await api.Get($"/api/CaseStudy/GetCaseStudyDataById?CaseStudyID={study["CaseStudyID"]}")).DataOf()["Url"]);
            Assert.Equal(1, (await api.GetPage("/api/CaseStudy/GetCaseStudyData?SearchText=utility&PageNumber=1&PageSize=5")).TotalCount);

            await api.Post($"/api/CaseStudy/Delete?CaseStudyID={study["CaseStudyID"]}&LoginUserId={user}");
            Assert.False((bool)(await api.Get("/api/Blogs/GetURLMappingByUrl?Url=utility-cuts-costs"))["IsSuccess"]);
            Assert.Equal(0, (await api.GetPage("/api/CaseStudy/GetCaseData?SearchText=utility&PageNumber=1&PageSize=5")).TotalCount);
            // The database's only case study is gone, since the second Add was refused, so List
            // finds none and answers IsSuccess false.
            Assert.False((bool)(await api.Get("/api/CaseStudy/List"))["IsSuccess"]);
        }
    }
}
