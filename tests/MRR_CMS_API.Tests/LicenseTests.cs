/*
 * Exercises add-on categories and sub-categories, licenses, add-on-to-license mapping and clusters
 * through the HTTP API hosted by a shared ApiFactory fixture. xUnit builds a new class instance
 * for each test, so the constructor adds a fresh user each time, and that id is sent as the login,
 * creator and modifier value. AddLicense and AddSubCategory create rows, then read back the
 * generated ids from list endpoints or from the add response. All tests in the class share the
 * fixture's data, so each test uses its own titles and priority range (11–14, 21–22, 31–32) so
 * that the uniqueness checks of one test don't trip another.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MRR_CMS_API.Tests
{
    // Add-on categories and sub-categories, licenses and clusters.
    public class LicenseTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public LicenseTests(ApiFactory api)
        {
            this.api = api;
            // Runs before every test, so each test works under a user of its own.
            user = api.AddUser();
        }

        /// <summary>
        /// Finds the new license by exact title in the full list; Single throws if the title
        /// already exists in the shared fixture data, so callers must pass titles unused elsewhere
        /// in the class.
        /// </summary>
        private async Task<long> AddLicense(string title, int priority)
        {
            await api.Post($"/api/MRRLicense/Add?LoginUserId={user}", new { Title = title, Priority = priority, CreatedBy = user, ModifiedBy = user });
            return (long)(await api.Get("/api/MRRLicense/List")).DataOf().Single(l => (string)l["Title"] == title)["LicenseId"];
        }

        private async Task<long> AddSubCategory(string title)
        {
            // The "N" format gives 32 hex digits with no hyphens, so the parent category never
            // clashes with the titles used in other tests and can be looked up by exact title.
            var name = Guid.NewGuid().ToString("N");
            await api.Post($"/api/AddOnCategories/AddAddOnCategory?Title={name}&LoginUserID={user}");
            var category = (long)(await api.Get("/api/AddOnCategories/ListOfAddOnCategory")).DataOf().Single(c => (string)c["AddOnCategoryTitle"] == name)["AddOnCategoryID"];
            // The id comes straight from the add response; only the sub-category title varies
            // between calls.
            return (long)(await api.Post($"/api/AddOnSubCategories/AddAddOnSubCategory?Title={title}&Description=d&Price=149.50&LoginUserID={user}&CategoryId={category}")).DataOf()["AddOnSubCategoryID"];
        }

        [Fact]
        public async Task AddOnCategoryWithPricedSubCategory()
        {
            await api.Post($"/api/AddOnCategories/AddAddOnCategory?Title=Data packs&LoginUserID={user}");
            // Adding the same title a second time is refused with this exact message.
            Assert.Equal("Addon Category Name already exists.", (string)(await api.Post($"/api/AddOnCategories/AddAddOnCategory?Title=Data packs&LoginUserID={user}"))["ErrorMessage"]);
            var (categories, total) = await api.GetPage("/api/AddOnCategories/GetAddOnCategoriesData?SearchText=packs&PageNumber=1&PageSize=10");
            // A total of 1 shows that the refused duplicate was not stored.
            Assert.Equal(1, total);
            var category = (long)categories.Single()["AddOnCategoryID"];
            await api.Post($"/api/AddOnCategories/UpdateAddOnCategory?Id={category}&Title=Datasets&LoginUserID={user}");
            // The rename shows up when the category is read back by id.
            Assert.Equal("Datasets", (string)(await api.Get($"/api/AddOnCategories/GetAddOnCategoryById?Id={category}")).DataOf()["AddOnCategoryTitle"]);

            var sub = (long)(await api.Post($"/api/AddOnSubCategories/AddAddOnSubCategory?Title=Excel pack&Description=All tables&Price=149.50&FileUrl=x.pdf&LoginUserID={user}&CategoryId={category}")).DataOf()["AddOnSubCategoryID"];
            // A second sub-category with the same title in the same category is refused, even with
            // a different price and no description.
            Assert.False((bool)(await api.Post($"/api/AddOnSubCategories/AddAddOnSubCategory?Title=Excel pack&Price=1&LoginUserID={user}&CategoryId={category}"))["IsSuccess"]);
            // Each listed sub-category carries its parent as a nested AddOnCategories object, so
            // the earlier rename shows up here.
            var listed = (await api.Get("/api/AddOnSubCategories/ListOfAddOnSubCategory")).DataOf().Single(s => (long)s["AddOnSubCategoryID"] == sub);
            Assert.Equal(149.50m, (decimal)listed["Price"]);
            Assert.Equal("Datasets", (string)listed["AddOnCategories"]["AddOnCategoryTitle"]);
            // The update resends every field, changing only the price from 149.50 to 99.
            await api.Post($"/api/AddOnSubCategories/UpdateAddOnSubCategory?Id={sub}&Title=Excel pack&Description=All tables&Price=99&LoginUserID={user}&CategoryId={category}");
            Assert.Equal(99m, (decimal)(await api.Get($"/api/AddOnSubCategories/GetAddOnSubCategoryById?Id={sub}")).DataOf()["Price"]);
            // The search text "excel" finds "Excel pack", so the search ignores case.
            Assert.Equal(1, (await api.GetPage("/api/AddOnSubCategories/GetAddOnSubCategoryData?SearchText=excel&PageNumber=1&PageSize=10")).TotalCount);

            await api.Post($"/api/AddOnSubCategories/DeleteAddOnSubCategory?LoginUserID={user}&Id={sub}");
            await api.Post($"/api/AddOnCategories/DeleteAddOnCategory?LoginUserID={user}&Id={category}");
            // After the deletes, both searches return a total of 0, so deleted rows are left out
            // of paged search.
            Assert.Equal(0, (await api.GetPage("/api/AddOnSubCategories/GetAddOnSubCategoryData?SearchText=excel&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(0, (await api.GetPage("/api/AddOnCategories/GetAddOnCategoriesData?SearchText=datasets&PageNumber=1&PageSize=10")).TotalCount);
            // Id 9999 is expected not to exist in the fixture data.
            Assert.Equal("Addon Sub Category not found.", (string)(await api.Get("/api/AddOnSubCategories/GetAddOnSubCategoryById?Id=9999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task LicenseTitleAndPriorityAreUnique()
        {
            var single = await AddLicense("Single user", 11);
            var team = await AddLicense("Team", 12);
            // "Team" with a free priority is still refused: the title check alone rejects it.
            Assert.Equal("license already exists.", (string)(await api.Post($"/api/MRRLicense/Add?LoginUserId={user}", new { Title = "Team", Priority = 13 }))["ErrorMessage"]);
            // A new title with the taken priority 11 is refused on priority.
            Assert.Equal("Priority already exists.", (string)(await api.Post($"/api/MRRLicense/Add?LoginUserId={user}", new { Title = "Site", Priority = 11 }))["ErrorMessage"]);
            // An update may not move a license onto another license's priority; moving it to the
            // free value 14 succeeds and returns the updated row.
            Assert.Equal("Priority already exists.", (string)(await api.Post($"/api/MRRLicense/Update?LoginUserId={user}", new { LicenseId = team, Title = "Team", Priority = 11, ModifiedBy = user }))["ErrorMessage"]);
            Assert.Equal(14, (int)(await api.Post($"/api/MRRLicense/Update?LoginUserId={user}", new { LicenseId = team, Title = "Team", Priority = 14, ModifiedBy = user })).DataOf()["Priority"]);

            await api.Post($"/api/MRRLicense/Delete?Id={single}&LoginUserId={user}");
            Assert.DoesNotContain((await api.Get("/api/MRRLicense/List")).DataOf(), l => (long)l["LicenseId"] == single);
            // Once "Single user" is deleted, its priority 11 can be used again by a new license.
            Assert.True((bool)(await api.Post($"/api/MRRLicense/Add?LoginUserId={user}", new { Title = "Single seat", Priority = 11 }))["IsSuccess"]);
        }

        [Fact]
        public async Task AddOnMappedToLicense()
        {
            var license = await AddLicense("Corporate", 21);
            var other = await AddLicense("Department", 22);
            var sub = await AddSubCategory("Briefing call");
            // FirstField carries the license id and SecondField the sub-category id;
            // IsSelected=true creates the link.
            await api.Post($"/api/MRRLicense/MappingOfAddonAndLicense?FirstField={license}&SecondField={sub}&IsSelected=true");
            // The mapping list returns every add-on for the license, with the sub-category id in
            // Value and the link state in IsSelected.
            Assert.True((bool)(await api.Get($"/api/MRRLicense/AddOnMappingList?Id={license}")).DataOf().Single(a => (long)a["Value"] == sub)["IsSelected"]);
            // The link is per license: the other license sees the same add-on as unselected.
            Assert.False((bool)(await api.Get($"/api/MRRLicense/AddOnMappingList?Id={other}")).DataOf().Single(a => (long)a["Value"] == sub)["IsSelected"]);

            // Posting IsSelected=false removes the link again.
            await api.Post($"/api/MRRLicense/MappingOfAddonAndLicense?FirstField={license}&SecondField={sub}&IsSelected=false");
            Assert.False((bool)(await api.Get($"/api/MRRLicense/AddOnMappingList?Id={license}")).DataOf().Single(a => (long)a["Value"] == sub)["IsSelected"]);
        }

        [Fact]
        public async Task ClusterPricedPerLicense()
        {
            var single = await AddLicense("Cluster single", 31);
            var enterprise = await AddLicense("Cluster enterprise", 32);
            // The mapping is a JSON array of LicenseId/ClusterPrice pairs; it is escaped because
            // its brackets, braces and quotes travel in the query string.
            var mapping = Uri.EscapeDataString(JsonConvert.SerializeObject(new[] { new { LicenseId = single, ClusterPrice = 4500 }, new { LicenseId = enterprise, ClusterPrice = 9000 } }));
            var cluster = (long)(await api.Post($"/api/MRRCluster/Add?ClusterName=Europe&MappingData={mapping}&IsActive=true&registrationID={user}")).DataOf()["ClusterId"];
            // The expected message begins with a space and is compared exactly.
            Assert.Equal(" Cluster Name already exists.", (string)(await api.Post($"/api/MRRCluster/Add?ClusterName=Europe&MappingData=[]&IsActive=true&registrationID={user}"))["ErrorMessage"]);
            var priced = (await api.Get($"/api/MRRLicense/MappedLicenseList?clusterId={cluster}")).DataOf();
            // Each mapped license comes back with its License nested and its own price, here 9000
            // for the enterprise license.
            Assert.Equal(9000m, (decimal)priced.Single(m => (string)m["License"]["Title"] == "Cluster enterprise")["ClusterPrice"]);
            // A new cluster appears in the country list used for the site map.
            Assert.Contains((await api.Get("/api/MasterData/GetAllCountryForSiteMap")).DataOf(), c => (long)c["ClusterId"] == cluster);

            // The new mapping keeps only the single license, at 5000.
            mapping = Uri.EscapeDataString(JsonConvert.SerializeObject(new[] { new { LicenseId = single, ClusterPrice = 5000 } }));
            await api.Post($"/api/MRRCluster/Update?Id={cluster}&ClusterName=EU&MappingData={mapping}&IsActive=true&registrationID={user}&LoginUserId={user}",
                new { ClusterId = cluster, ClusterName = "EU", IsActive = true, CreatedBy = user, ModifiedBy = user });
            Assert.Equal("EU", (string)(await api.Get($"/api/MRRCluster/GetDataById?Id={cluster}")).DataOf()["ClusterName"]);
            var prices = (await api.Get($"/api/MRRCluster/GetMappingDataById?Id={cluster}")).DataOf();
            // Single proves the update replaces the whole price list rather than merging: the
            // enterprise price is gone.
            Assert.Equal(5000m, (decimal)prices.Single()["ClusterPrice"]);
            // A body without the creation and audit values keeps them; an empty mapping list only clears the prices.
            Assert.True((bool)(await api.Post($"/api/MRRCluster/Update?Id={cluster}&ClusterName=EU&MappingData=[]&IsActive=true&registrationID={user}&LoginUserId={user}",
                new { ClusterId = cluster, ClusterName = "EU", IsActive = true }))["IsSuccess"]);
            var kept = (await api.Get($"/api/MRRCluster/GetDataById?Id={cluster}")).DataOf();
            // CreatedBy and ModifiedBy still hold the test user even though the last body left
            // them out.
            Assert.Equal((user, user), ((long)kept["CreatedBy"], (long)kept["ModifiedBy"]));
            Assert.Empty((await api.Get($"/api/MRRCluster/GetMappingDataById?Id={cluster}")).DataOf());

            await api.Post($"/api/MRRCluster/Delete?Id={cluster}&LoginUserId={user}");
            // After the delete, the test expects the cluster list to report failure.
            Assert.False((bool)(await api.Get("/api/MRRCluster/List"))["IsSuccess"]);
            // Deleting an id that doesn't exist returns this message.
            Assert.Equal("Cluster not found.", (string)(await api.Post($"/api/MRRCluster/Delete?Id=9999&LoginUserId={user}"))["ErrorMessage"]);
        }
    }
}
