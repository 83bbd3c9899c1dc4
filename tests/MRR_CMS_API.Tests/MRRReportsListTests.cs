/*
 * Seeds six report rows once per fixture database and checks that the count and paged list
 * endpoints filter by Status, ReportType and search text. All rows share one user, category,
 * language and cluster. The search matches item name and vendor without regard to case, and an
 * empty result comes back with a "No data found." message in data and a totalCount of 0 on both
 * endpoints.
 */
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.Extensions.DependencyInjection;
using ModelLayer.DatabaseModels;

namespace MRR_CMS_API.Tests
{
    // The stock-receipt list: GetMRRReportsListCount and GetMRRReportsList (the MRR_RuleGetMRRReportsList function).
    public class MRRReportsListTests : IClassFixture<ApiFactory>
    {
        private const string R = "/api/MRRReports/";
        private readonly ApiFactory api;

        public MRRReportsListTests(ApiFactory api)
        {
            this.api = api;
            using var scope = api.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DatabaseContext>();
            // xUnit runs the constructor before every test; this guard keeps a second run from
            // adding the rows twice and doubling the counts.
            if (db.MRRReports.Any()) return;
            var user = new Registration { Name = "Store Admin", Email = "store@example.com" };
            var category = new Category();
            var language = new Language();
            var cluster = new MRRCluster();
            // The item code and asset serial are built from the item name, so "Motor" gives
            // "C-Motor" and "SN-Motor".
            MRRReports Row(int status, string type, string item, string vendor) => new MRRReports
            {
                Status = status, ReportType = type, ItemName = item, ItemCode = "C-" + item, ItemClass = "Pump", AssetSerial = "SN-" + item,
                Vendor = vendor, ModifiedByUserName = "clerk", Category = category, Language = language, MRRCluster = cluster, Registration = user
            };
            // Status 1 Receipt rows: Valve A, Valve B and Motor from Acme, and Valve C from Bolt.
            // Valve D has status 2 and Valve E is an Issue, so no Status=1/Receipt filter can
            // match them.
            db.MRRReports.AddRange(Row(1, "Receipt", "Valve A", "Acme"), Row(1, "Receipt", "Valve B", "Acme"), Row(1, "Receipt", "Valve C", "Bolt"),
                Row(1, "Receipt", "Motor", "Acme"), Row(2, "Receipt", "Valve D", "Acme"), Row(1, "Issue", "Valve E", "Acme"));
            db.SaveChanges();
        }

        [Fact]
        public async Task SearchIsCountedAndPagedByStatusTypeAndText()
        {
            // The count endpoint puts totalCount at the top level; "valve" matches Valve A, B and
            // C.
            Assert.Equal(3, (int)(await api.Get($"{R}GetMRRReportsListCount?Status=1&ReportType=Receipt&searchText=valve"))["totalCount"]);
            var (rows, total) = await api.GetPage($"{R}GetMRRReportsList?Status=1&ReportType=Receipt&SearchText=Valve&OrderBy=ItemName&OrderDir=desc&PageNumber=2&PageSize=2");
            Assert.Equal(3, total);
            // Descending order gives Valve C, Valve B, Valve A; page 2 of size 2 holds only Valve
            // A.
            Assert.Equal("Valve A", (string)rows.Single()["ItemName"]);

            (rows, total) = await api.GetPage($"{R}GetMRRReportsList?Status=1&ReportType=Receipt&SearchText=ACME&OrderBy=ItemName&OrderDir=asc&PageNumber=1&PageSize=10");
            Assert.Equal(3, total);
            // "ACME" matches on vendor, not item name, so Motor is included and Bolt's Valve C is
            // not; ascending order puts Motor first.
            Assert.Equal(new[] { "Motor", "Valve A", "Valve B" }, rows.Select(r => (string)r["ItemName"]));
            Assert.Equal("SN-Motor", (string)rows[0]["AssetSerial"]);
            // CreatedByUserName comes from the linked registration's name, not from
            // ModifiedByUserName.
            Assert.Equal("Store Admin", (string)rows[0]["CreatedByUserName"]);
        }

        [Fact]
        public async Task NoMatchIsNoDataFound()
        {
            // "Gasket" matches no row.
            var count = await api.Get($"{R}GetMRRReportsListCount?Status=1&ReportType=Receipt&searchText=Gasket");
            var list = await api.Get($"{R}GetMRRReportsList?Status=1&ReportType=Receipt&SearchText=Gasket&PageNumber=1&PageSize=10");
            foreach (var answer in new[] { count, list })
            {
                Assert.Equal("No data found.", (string)answer["data"]);
                Assert.Equal(0, (int)answer["totalCount"]);
            }
        }
    }
}
