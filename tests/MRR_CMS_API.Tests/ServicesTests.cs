/*
 * Builds a small service tree through the Services endpoints: a parent and two children. It then
 * checks title uniqueness on add and update, the child lookup by parent, search, deletion and
 * not-found answers. Each step reuses ids or objects returned by earlier ones, so the order of
 * calls matters.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class ServicesTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public ServicesTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task ChildPagesOfAParentAndTheWebsiteList()
        {
            var parent = (long)(await api.Post($"/api/Services/AddService?LoginUserID={user}", new { Title = "Consulting", BannerImage = "c.png", ModifiedBy = user })).DataOf()["ServiceId"];
            await api.Post($"/api/Services/AddService?LoginUserID={user}", new { Title = "Market Sizing", ParentService = parent, ModifiedBy = user });
            var child = (await api.Post($"/api/Services/AddService?LoginUserID={user}", new { Title = "Tracking", ParentService = parent, ModifiedBy = user })).DataOf();
            // Titles must be unique across services, so reusing 'Consulting' is rejected even
            // without a parent.
            Assert.Equal("Service Name already exists.", (string)(await api.Post($"/api/Services/AddService?LoginUserID={user}", new { Title = "Consulting" }))["ErrorMessage"]);
            Assert.Equal(2, (await api.Get($"/api/Services/GetServiceByParentId?ParentId={parent}")).DataOf().Count());

            child["Title"] = "Market Sizing";
            // Renaming the child to its sibling's title is rejected too. The same object is then
            // sent again with a new title.
            Assert.Equal("Service Name already exists.", (string)(await api.Post($"/api/Services/UpdateService?LoginUserID={user}", child))["ErrorMessage"]);
            child["Title"] = "Competitor Tracking";
            Assert.Equal("Competitor Tracking", (string)(await api.Post($"/api/Services/UpdateService?LoginUserID={user}", child)).DataOf()["Title"]);
            // Lowercase 'competitor' finds 'Competitor Tracking', so search is expected to ignore
            // case.
            Assert.Equal(1, (await api.GetPage("/api/Services/GetServicesData?SearchText=competitor&PageNumber=1&PageSize=10")).TotalCount);

            Assert.True((bool)(await api.Post($"/api/Services/DeleteService?LoginUserID={user}&ServiceId={child["ServiceId"]}"))["IsSuccess"]);
            // Titles are sorted before comparing, so the endpoint's own order does not matter. The
            // deleted child must be absent.
            Assert.Equal(new[] { "Consulting", "Market Sizing" }, (await api.Get("/api/Services/ListOfService")).DataOf().Select(s => (string)s["Title"]).OrderBy(t => t));
            Assert.Single((await api.Get($"/api/Services/GetServiceByParentId?ParentId={parent}")).DataOf());
            // The BannerImage set on the parent when it was added survives the child edits and the
            // deletion.
            Assert.Equal("c.png", (string)(await api.Get($"/api/Services/GetServiceById?ServiceId={parent}")).DataOf()["BannerImage"]);

            Assert.Equal("Service not found.", (string)(await api.Get("/api/Services/GetServiceByParentId?ParentId=999"))["ErrorMessage"]);
            Assert.Equal("Service not found.", (string)(await api.Post($"/api/Services/DeleteService?LoginUserID={user}&ServiceId=999"))["ErrorMessage"]);
            Assert.Equal("Service not found.", (string)(await api.Post($"/api/Services/UpdateService?LoginUserID={user}", new { ServiceId = 999, Title = "New" }))["ErrorMessage"]);
        }
    }
}
