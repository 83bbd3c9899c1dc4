/*
 * Exercises the capex endpoints end to end through the shared ApiFactory. One test posts two capex
 * requests and reads them back through the search page, the unfiltered page and the plain list.
 * The other seeds reports and checks which of them the report lookups return. Responses are read
 * by key: IsSuccess, ErrorMessage and SuccessMessage sit at the top level, and the payload is read
 * through DataOf.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class CapexCalculateTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public CapexCalculateTests(ApiFactory api) { this.api = api; }

        [Fact]
        public async Task CapexRequestIsAddedListedAndSearched()
        {
            var added = await api.Post("/api/CapexCalculate/AddCapex", new { FullName = "Nikola Tesla", Email = "nikola@example.com", ReportTitle = "Solar Plant", Location = "Texas", AnnualCapacity = "500 MW", Budget = "20M", Timeline = "2027" });
            Assert.Equal("Capex request added successfully.", (string)added["SuccessMessage"]);
            // The second request carries only a name and an email, so the other fields are
            // optional. It also makes the unfiltered totals below equal 2, since only this test
            // adds capex requests in this class. The upper-case search text still matches only the
            // first request, so the search ignores case.
            await api.Post("/api/CapexCalculate/AddCapex", new { FullName = "Marie Curie", Email = "marie@example.com" });

            var (rows, total) = await api.GetPage("/api/CapexCalculate/GetCapexData?SearchText=NIKOLA&PageNumber=1&PageSize=10");
            Assert.Equal(1, total);
            Assert.Equal("500 MW", (string)rows.Single()["AnnualCapacity"]);
            Assert.Equal(2, (await api.GetPage("/api/CapexCalculate/GetCapexData?PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(2, (await api.Get("/api/CapexCalculate/ListOfCapex")).DataOf().Count());
        }

        [Fact]
        public async Task OnlyPublishedCapexClusterReportsAreFound()
        {
            // Only the first report, left at the seed's defaults, must be found. The second
            // differs only by clusterId 5 and the third only by status 0, so each one isolates a
            // single filter that the lookups must apply.
            var capex = api.SeedReport("Ammonia Plant Cost Report");
            api.SeedReport("Ammonia Market Report", clusterId: 5);
            api.SeedReport("Ammonia Draft Cost Report", status: 0);

            var found = (await api.Get("/api/CapexCalculate/GetCapexSearchedReports?searchText=Ammonia")).DataOf();
            Assert.Equal(new[] { capex.ReportId }, found.Select(r => (long)r["Value"]));
            Assert.Equal(capex.Title, (string)(await api.Get($"/api/CapexCalculate/GetCapexReportByUrl?searchText={capex.Url}")).DataOf());
            // The lower-case title still finds the category, so the title match ignores case.
            Assert.Equal("Energy", (string)(await api.Get("/api/CapexCalculate/GetCapexReportCategory?reportTitle=ammonia plant cost report")).DataOf());

            Assert.Equal("Report not found.", (string)(await api.Get("/api/CapexCalculate/GetCapexSearchedReports?searchText=Nothing"))["ErrorMessage"]);
            Assert.Equal("Report not found.", (string)(await api.Get("/api/CapexCalculate/GetCapexReportByUrl?searchText=ammonia-market-report"))["ErrorMessage"]);
            Assert.False((bool)(await api.Get("/api/CapexCalculate/GetCapexReportCategory?reportTitle=Ammonia Draft Cost Report"))["IsSuccess"]);
        }
    }
}
