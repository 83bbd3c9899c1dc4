/*
 * Checks that FAQ updates and deletes are written to the change log, and that the log can be
 * paged, searched, detailed and listed by table. The FAQ add leaves no entry, so only Modified and
 * Deleted are counted. The placeholder added in between is kept out of the totals by
 * TableName=Faqs.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class ChangesLogsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public ChangesLogsTests(ApiFactory api) { this.api = api; }

        [Fact]
        public async Task UpdateAndSoftDeleteAreLogged()
        {
            var user = api.AddUser();
            var faq = (await api.Post($"/api/Faqs/Add?LoginUserId={user}", new { PlaceholderFaqHeading = "Old heading", PlaceholderFaqContent = "c" })).DataOf();
            faq["PlaceholderFaqHeading"] = "New heading";
            await api.Post($"/api/Faqs/Update?LoginUserId={user}", faq);
            await api.Post($"/api/Placeholder/Add?Text=P&Value=V&LoginUserId={user}");
            await api.Post($"/api/Faqs/Delete?Id={faq["PCRFaqId"]}&LoginUserId={user}");

            // Ordering by ChangeDate ascending puts the update before the delete.
            var (rows, total) = await api.GetPage("/api/ChangesLogs/GetChangesLogsData?PageNumber=1&PageSize=10&OrderBy=ChangeDate&OrderDir=asc&TableName=Faqs");
            Assert.Equal(2, total);
            Assert.Equal(new[] { "Modified", "Deleted" }, rows.Select(r => (string)r["ChangeType"]));
            Assert.Equal("New heading", (string)rows[0]["Title"]);
            Assert.Equal(user, (long)rows[1]["UserId"]);

            var details = (await api.Get($"/api/ChangesLogs/GetChangeLogDetailById?id={rows[0]["ChangeLogId"]}")).DataOf();
            // The detail rows name FaqHeading, not the PlaceholderFaqHeading that was posted, and
            // they keep both the old and the new value.
            var heading = details.Single(d => (string)d["PropertyName"] == "FaqHeading");
            Assert.Equal("Old heading", (string)heading["OldValue"]);
            Assert.Equal("New heading", (string)heading["NewValue"]);

            Assert.Equal(1, (await api.GetPage("/api/ChangesLogs/GetChangesLogsData?SearchText=new&PageNumber=1&PageSize=10")).TotalCount);
            // The literal search text null still yields both Faqs entries.
            Assert.Equal(2, (await api.GetPage("/api/ChangesLogs/GetChangesLogsData?SearchText=null&PageNumber=1&PageSize=10&TableName=Faqs")).TotalCount);
            // The dropdown lists only Faqs, so the placeholder add above leaves no table name
            // there.
            Assert.Equal(new[] { "Faqs" }, (await api.Get("/api/ChangesLogs/GetChangeLogForDropDown")).DataOf().Select(t => (string)t));
        }
    }
}
