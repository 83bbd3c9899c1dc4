/*
 * Covers categories and clients through their endpoints: a parent and child category, the
 * industries list, paging and search, soft delete, and mapping a client to a category.
 * IndustriesList must include the visible top-level category and leave out its hidden child.
 * Client names must be unique on both add and update. Deleted rows must drop out of lists, child
 * lookups and search totals alike.
 */
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;

namespace MRR_CMS_API.Tests
{
    public class CategoriesTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public CategoriesTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        /// <summary>
        /// Adds an active category under the given parent, where 0 means none, and answers the new
        /// CategoryId. The visible flag sets IsVisibleOnWebsite.
        /// </summary>
        private async Task<long> AddCategory(string name, long parent, bool visible = false)
            => (long)(await api.Post($"/api/Categories/AddCategory?LoginUserID={user}", new { CategoryName = name, ParentCategory = parent, IsActive = true, IsVisibleOnWebsite = visible })).DataOf()["CategoryId"];

        [Fact]
        public async Task CategoryTreeIndustriesAndSoftDelete()
        {
            var parent = await AddCategory("Energy", 0, true);
            var child = await AddCategory("Solar", parent);
            Assert.Equal(new[] { child }, (await api.Get($"/api/Categories/GetCategoryByParentId?ParentId={parent}")).DataOf().Select(c => (long)c["CategoryId"]));
            var industries = (await api.Get("/api/Categories/IndustriesList")).DataOf();
            Assert.Contains(industries, c => (long)c["CategoryId"] == parent);
            Assert.DoesNotContain(industries, c => (long)c["CategoryId"] == child);

            // GetCategoryListData is expected to hold just this child, as a Text entry. Single
            // holds because only this category gets an active insight in this class.
            api.Seed(new Insights { CategoryID = child, IsActive = true });
            Assert.Equal("Solar", (string)(await api.Get("/api/Categories/GetCategoryListData")).DataOf().Single()["Text"]);

            await api.Post($"/api/Categories/UpdateCategory?LoginUserID={user}", new { CategoryId = child, CategoryName = "Solar PV", ParentCategory = parent, IsActive = true });
            Assert.Equal("Solar PV", (string)(await api.Get($"/api/Categories/GetCategoryById?CategoryId={child}")).DataOf()["CategoryName"]);
            // The search text pv matches Solar PV, so the category search ignores case and the
            // total is 1.
            Assert.Equal(1, (await api.GetPage("/api/Categories/GetCategroryData?SearchText=pv&PageNumber=1&PageSize=10")).TotalCount);

            Assert.True((bool)(await api.Post($"/api/Categories/DeleteCategory?LoginUserID={user}&CategoryId={child}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/Categories/ListOfCategory")).DataOf(), c => (long)c["CategoryId"] == child);
            // After the soft delete the child is missing from both the full list and its parent's
            // children, so GetCategoryByParentId must also skip deleted rows.
            Assert.Empty((await api.Get($"/api/Categories/GetCategoryByParentId?ParentId={parent}")).DataOf());
            Assert.Equal("Category not found.", (string)(await api.Post($"/api/Categories/UpdateCategory?LoginUserID={user}", new { CategoryId = 9999, CategoryName = "x" }))["ErrorMessage"]);
        }

        [Fact]
        public async Task ClientMappedToCategoryAndUnmapped()
        {
            var category = await AddCategory("Chemicals", 0);
            var client = (long)(await api.Post($"/api/Clients/AddClient?LoginUserId={user}", new { Name = "Acme", Image = "acme.png" })).DataOf()["ClientID"];
            // The same endpoint is called with IsSelected true and then false for one client.
            // Single on both reads shows that the second call flips the existing entry rather than
            // adding another.
            await api.Post($"/api/Categories/AddClientCategoryMapping?CategoryId={category}&ClientId={client}&IsSelected=true");
            Assert.True((bool)(await api.Get($"/api/Categories/GetClientCategoryMapping?CategoryId={category}")).DataOf().Single(c => (long)c["Value"] == client)["IsSelected"]);
            Assert.Equal("Acme", (string)(await api.Get($"/api/Clients/GetClientDataById?CategoryId={category}")).DataOf().Single()["Clients"]["Name"]);

            await api.Post($"/api/Categories/AddClientCategoryMapping?CategoryId={category}&ClientId={client}&IsSelected=false");
            Assert.False((bool)(await api.Get($"/api/Categories/GetClientCategoryMapping?CategoryId={category}")).DataOf().Single(c => (long)c["Value"] == client)["IsSelected"]);
            // Once unmapped, the category's client list answers a failure, not an empty success.
            Assert.False((bool)(await api.Get($"/api/Clients/GetClientDataById?CategoryId={category}"))["IsSuccess"]);
        }

        [Fact]
        public async Task ClientsUniqueNamePagingAndSoftDelete()
        {
            var id = (long)(await api.Post($"/api/Clients/AddClient?LoginUserId={user}", new { Name = "Globex" })).DataOf()["ClientID"];
            await api.Post($"/api/Clients/AddClient?LoginUserId={user}", new { Name = "Initech" });
            // The expected message must match exactly, including its leading space.
            Assert.Equal(" Name already exists.", (string)(await api.Post($"/api/Clients/AddClient?LoginUserId={user}", new { Name = "Globex" }))["ErrorMessage"]);
            // Renaming to the other client's name is refused, while a new unique name answers the
            // updated row.
            Assert.False((bool)(await api.Post($"/api/Clients/UpdateClient?LoginUserId={user}", new { ClientID = id, Name = "Initech", ModifiedBy = user }))["IsSuccess"]);
            Assert.Equal("Globex Corp", (string)(await api.Post($"/api/Clients/UpdateClient?LoginUserId={user}", new { ClientID = id, Name = "Globex Corp", ModifiedBy = user })).DataOf()["Name"]);
            Assert.Equal("Globex Corp", (string)(await api.Get($"/api/Clients/GetDataById?ClientID={id}")).DataOf()["Name"]);
            Assert.Equal(1, (await api.GetPage("/api/Clients/GetClientsData?SearchText=glob&PageNumber=1&PageSize=10")).TotalCount);

            Assert.True((bool)(await api.Post($"/api/Clients/DeleteClient?LoginUserID={user}&ClientID={id}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/Clients/ClientList")).DataOf(), c => (long)c["ClientID"] == id);
            // The same search total drops from 1 to 0 after the delete, so search skips deleted
            // clients.
            Assert.Equal(0, (await api.GetPage("/api/Clients/GetClientsData?SearchText=glob&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal("Client not found.", (string)(await api.Post($"/api/Clients/DeleteClient?LoginUserID={user}&ClientID=9999"))["ErrorMessage"]);
        }
    }
}
