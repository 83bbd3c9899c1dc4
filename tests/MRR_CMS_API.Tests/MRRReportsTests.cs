/*
 * Exercises the report endpoints end to end. This covers adding reports with placeholder
 * substitution, listing, search and paging, updates, SEO, find-and-replace, and refreshing
 * placeholders. It also covers graphs and segments, cloning into French, trash and restore,
 * mapping to PR, article and cluster ids, and the website listing endpoints. The constructor seeds
 * the reference data once per fixture database: en and fr languages, a category, and a default
 * Global cluster with two license prices. It also seeds a Pricing cluster, two research data
 * types, a segment type, a {{Year}} placeholder and an admin registration. It then reloads their
 * ids for each test. Add and AddId post a full English report whose text holds {{Year}}, and Page
 * searches active English reports in the seeded category. Every test uses its own titles and URLs
 * because they all share one database.
 */
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.Extensions.DependencyInjection;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json.Linq;

namespace MRR_CMS_API.Tests
{
    // Needs the translation stand-in (stubs/translation-server.js) for the clone.
    public class MRRReportsTests : IClassFixture<ApiFactory>
    {
        private const string R = "/api/MRRReports/";
        private readonly ApiFactory api;
        /// <summary>
        /// Ids of the seeded rows, reloaded from the database in every constructor run.
        /// </summary>
        private readonly long user, en, fr, category, global, pricing;

        public MRRReportsTests(ApiFactory api)
        {
            this.api = api;
            using var scope = api.Services.CreateScope();
            var db = scope.ServiceProvider.GetRequiredService<DatabaseContext>();
            // xUnit runs the constructor before each test, so the seed is added only when the
            // database has no languages yet.
            if (!db.Languages.Any())
            {
                var license = new License();
                // Global is the default cluster and maps the same license twice, at 4500 and 2900;
                // Pricing has no license prices.
                db.AddRange(new Language { LanguageCode = "en" }, new Language { LanguageCode = "fr" }, new Category { CategoryName = "Energy", Url = "energy" },
                    new MRRCluster { ClusterName = "Global", IsDefault = true, IsActive = true, MRRClusterLicenseMapping = new() { new() { License = license, ClusterPrice = 4500 }, new() { License = license, ClusterPrice = 2900 } } },
                    new MRRCluster { ClusterName = "Pricing", IsActive = true }, new ResearchDataType { ResearchDataTypeName = "Market size" },
                    new ResearchDataType { ResearchDataTypeName = "Forecast" }, new SegmentDataType { SegmentDataName = "By Type" },
                    new Placeholders { Text = "{{Year}}", Value = "2030" }, new Registration { Name = "Admin", Email = "admin@example.com" });
                db.SaveChanges();
            }
            // The registration whose id is sent as LoginUserId on every call.
            user = db.Registrations.First().RegistrationID;
            en = db.Languages.Single(l => l.LanguageCode == "en").LanguageID;
            fr = db.Languages.Single(l => l.LanguageCode == "fr").LanguageID;
            category = db.Categories.First().CategoryId;
            global = db.MRRCluster.Single(c => c.ClusterName == "Global").ClusterId;
            pricing = db.MRRCluster.Single(c => c.ClusterName == "Pricing").ClusterId;
        }

        /// <summary>
        /// Every report is added as status 1, active, Syndicate, English and in the seeded
        /// category; the description defaults to text containing {{Year}}.
        /// </summary>
        private Task<JObject> Add(string title, string url, int status = 1, string description = "<p>Growth to {{Year}}.</p>")
            => api.Post($"{R}Add?LoginUserId={user}", new
            {
                Title = title, PlaceholderTitle = title, PlaceholderShortTitle = title, PlaceholderShortDescription = "Outlook", PlaceholderDescription = description,
                PlaceholderTableOfContent = "<ol><li>Intro</li></ol>", PlaceholderMetaTitle = title, PlaceholderMetaKeywords = "k", PlaceholderMetaDescription = "d",
                BreadCrumb = "Energy", Url = url, Status = status, IsActive = true, PublishedDate = "2024-05-01", ReportType = "Syndicate",
                CategoryId = category, LanguageId = en, MRRReportDataAvailabilitySelectionFieldIds = "1,2"
            });

        private async Task<long> AddId(string title, string url, int status = 1, string description = "<p>Growth to {{Year}}.</p>")
            => (long)(await Add(title, url, status, description)).DataOf()["ReportId"];

        /// <summary>
        /// The extra filters in `more` are appended as they are, so they must start with '&amp;'.
        /// </summary>
        private Task<(JArray Rows, int TotalCount)> Page(string search, string more = "")
            => api.GetPage($"{R}GetAllReport?SearchText={search}&PageNumber=1&PageSize=10&Status=1&LanguageId={en}&CategoryId={category}{more}");

        [Fact]
        public async Task AddFillsPlaceholdersListsAndReadsByUrl()
        {
            var report = (await Add("Solar Market to {{Year}}", "solar-market")).DataOf();
            // The {{Year}} placeholder in the title is replaced with the seeded value.
            Assert.Equal("Solar Market to 2030", (string)report["Title"]);
            // No cluster is sent, so the new report gets the default Global cluster.
            Assert.Equal(global, (long)report["ClusterId"]);

            // The report lists both seeded research data types and matches the data-availability
            // filter 2; a Pricing cluster filter excludes it.
            var (rows, total) = await Page("solar", $"&SelectedClusters=[{global}]&DataAvailabilitySelectionFields=2");
            Assert.Equal(1, total);
            Assert.Equal(new[] { "Market size", "Forecast" }, rows[0]["ResearchDataTypes"].Select(t => (string)t["ResearchDataTypeName"]));
            Assert.Equal(0, (await Page("solar", $"&SelectedClusters=[{pricing}]")).TotalCount);

            var byUrl = (await api.Get($"{R}GetURLMappingByUrlAndLanguage?Url=solar-market&LanguageCode=en")).DataOf();
            Assert.Equal("Energy", (string)byUrl["Category"]["CategoryName"]);
            Assert.Equal(new[] { "en" }, byUrl["ReportURLLanguageCodeList"].Select(c => (string)c));
            // The URL lookup returns the report with its cluster and both of that cluster's
            // license prices.
            Assert.Equal(2, (await api.Get($"{R}GetURLReportData?Url=solar-market")).DataOf()["MRRCluster"]["MRRClusterLicenseMapping"].Count());
            Assert.Equal("Report not found.", (string)(await api.Get($"{R}GetReplortDataById?ReportId=999"))["ErrorMessage"]);

            // A URL already in use is refused with the URL named in the message.
            Assert.Equal("solar-market already exists.", (string)(await Add("Other title", "solar-market"))["ErrorMessage"]);
            await Add("Draft Report", "draft-report", status: 2);
            // A title that already belongs to a draft (status 2) is refused even with a new URL.
            Assert.Equal("Report Already Exists in Draft.", (string)(await Add("Draft Report", "draft-2"))["ErrorMessage"]);
        }

        [Fact]
        public async Task PagingAndSearch()
        {
            await AddId("Paging Beta", "paging-beta");
            await AddId("Paging Alpha", "paging-alpha");
            // Ascending by title gives Paging Alpha, then Paging Beta; page 2 of size 1 holds only
            // Beta.
            var (rows, total) = await api.GetPage($"{R}GetAllReport?SearchText=paging&PageNumber=2&PageSize=1&OrderBy=Title&OrderDir=asc&Status=1&LanguageId={en}");
            Assert.Equal(2, total);
            Assert.Equal("Paging Beta", (string)rows.Single()["Title"]);
            Assert.Equal("Paging Alpha", (string)(await api.GetPage($"{R}GetAllActiveReport?SearchText=paging&PageNumber=1&PageSize=1&OrderBy=Title&OrderDir=asc&Status=1&ReportType=Syndicate")).Rows.Single()["Title"]);
            // Search ignores case, and both paging reports are found.
            var search = (await api.Get($"{R}Search?SearchText=PAGING")).DataOf();
            Assert.Equal(2, search["Reports"].Count());
            // This endpoint returns its result as a JSON string in data, so it is parsed again;
            // descending order puts Beta first.
            var listData = JObject.Parse((string)(await api.Get($"{R}GetReportListData?SearchText=paging&PageNumber=1&PageSize=10&OrderBy=Title&OrderDir=desc&CategoryId={category}"))["data"]).DataOf();
            Assert.Equal("Paging Beta", (string)listData["Reports"][0]["Title"]);
        }

        [Fact]
        public async Task UpdateSeoAndPlaceholders()
        {
            var id = await AddId("Wind Market to {{Year}}", "wind-market", description: "<p>Wind to {{Year}}.</p>");
            // The report is read, edited and posted back whole to Update.
            var report = (await api.Get($"{R}GetDataById?id={id}")).DataOf();
            report["PlaceholderTitle"] = "Offshore Wind to {{Year}}";
            report["Url"] = "offshore-wind";
            // The title is rebuilt from the new PlaceholderTitle with {{Year}} replaced.
            Assert.Equal("Offshore Wind to 2030", (string)(await api.Post($"{R}Update?LoginUserId={user}", report)).DataOf()["Title"]);
            // After the update, the new URL resolves.
            Assert.True((bool)(await api.Get($"{R}GetURLMappingByUrlAndLanguage?Url=offshore-wind&LanguageCode=en"))["IsSuccess"]);

            // The doubled braces in the interpolated string produce a literal {{Year}} in the
            // query, and the returned MetaTitle has it replaced.
            var seo = (await api.Post($"{R}UpdateReportSEO?ReportId={id}&MetaTitle=Wind%20{{{{Year}}}}&MetaKeywords=w&MetaDescription=d&MetaTags=t&DataSetTitle=ds&DataSetDescription=dd&DataSetIsActive=true&CanonicalUrl=c&BreadCrumb=Energy&IsFollow=true&IsIndex=true&LoginUserId={user}")).DataOf();
            Assert.Equal("Wind 2030", (string)seo["MetaTitle"]);
            Assert.True((bool)seo["IsIndex"]);
            Assert.Equal("Report not found.", (string)(await api.Post($"{R}UpdateReportSEO?ReportId=999&LoginUserId={user}"))["ErrorMessage"]);

            // %20 is a space, so the new {{Sea}} placeholder holds "North Sea".
            await api.Post($"/api/Placeholder/Add?Text={{{{Sea}}}}&Value=North%20Sea&LoginUserId={user}");
            // Replacing "Wind" with {{Sea}} turns the title "Offshore Wind to {{Year}}" into
            // "Offshore {{Sea}} to {{Year}}", which shows as "Offshore North Sea to …".
            await api.Post($"{R}FindReplaceTextFromReport?ReportId={id}&FindText=Wind&ReplaceText={{{{Sea}}}}&LoginUserId={user}");
            Assert.Equal("Offshore North Sea to 2030", (string)(await api.Get($"{R}GetReportDataByReportId?id={id}")).DataOf()["ReportTitle"]);
            Assert.Equal("MRR Reports could not be updated.", (string)(await api.Post($"{R}FindReplaceTextFromReport?ReportId=999&FindText=Wind&ReplaceText=Sea&LoginUserId={user}"))["ErrorMessage"]);

            var sea = (long)(await api.GetPage("/api/Placeholder/GetPlaceholderData?SearchText=sea&PageNumber=1&PageSize=1")).Rows[0]["PlaceholderId"];
            await api.Post($"/api/Placeholder/Update?PlaceholderId={sea}&Text={{{{Sea}}}}&Value=Baltic&LoginUserId={user}");
            // Changing {{Sea}} to Baltic and calling UpdatePlaceholderDescription returns the
            // description re-resolved with Baltic, but the title stays on North Sea.
            Assert.Equal("<p>Baltic to 2030.</p>", (string)(await api.Post($"{R}UpdatePlaceholderDescription?MRRReportId={id}&LoginUserId={user}"))["Data"]);
            Assert.Equal("Offshore North Sea to 2030", (string)(await api.Get($"{R}GetReportDataByReportId?id={id}")).DataOf()["ReportTitle"]);
            // FncUpdatePlaceholder takes an array of report ids in the body and refreshes their
            // titles with the current placeholder values.
            await api.Post($"{R}FncUpdatePlaceholder?LoginUserId={user}", new[] { id });
            Assert.Equal("Offshore Baltic to 2030", (string)(await api.Get($"{R}GetReportDataByReportId?id={id}")).DataOf()["ReportTitle"]);
            // The bulk list takes report ids in the body and a date range, and returns its rows as
            // a JSON string; a range ending before the report was added gives a totalCount of 0.
            var bulk = await api.Post($"{R}GetAllReportForBulkPlaceholder?PageNumber=1&PageSize=10&DateToFetchFrom=2000-01-01&DateToFetchTo=2100-01-01", new[] { id });
            Assert.Equal(id, (long)JArray.Parse((string)bulk["data"]).Single()["ReportId"]);
            Assert.Equal(0, (int)(await api.Post($"{R}GetAllReportForBulkPlaceholder?PageNumber=1&PageSize=10&DateToFetchFrom=2000-01-01&DateToFetchTo=2001-01-01", new long[0]))["totalCount"]);
        }

        [Fact]
        public async Task GraphsAndSegments()
        {
            // The description has a bold "By Type" heading, matching the seeded segment type,
            // followed by a list; the segment map is built from that list.
            var id = await AddId("Battery Market", "battery-market", description: "<p><strong>By Type</strong></p>\n<ul><li>Lithium</li><li>Lead</li></ul>\n<p>End.</p>\n<p><strong>By Region</strong></p>");
            // An invalidated graph of the same type stays as it is.
            api.Seed(new MRRGraphs { MRRReportId = id, MRRGraphTypeId = 1, GraphTitle = "Old", IsValid = false });
            await api.Post($"{R}AddGraph?GraphTitle=Revenue&ReportId={id}&TypeId=1&XTitle=Year&YTitle=USD&Data=[1]&LoginUserId={user}");
            await api.Post($"{R}AddGraph?GraphTitle=Revenue%20by%20year&ReportId={id}&TypeId=1&XTitle=Year&YTitle=USD&Data=[2]&LoginUserId={user}");
            await api.Post($"{R}AddGraph?GraphTitle=Share&ReportId={id}&TypeId=2&XTitle=Region&YTitle=Share&Data=[3]&LoginUserId={user}");
            await api.Post($"{R}AddGraph?GraphTitle=Adoption%20by%20region&ReportId={id}&TypeId=2&XTitle=Region&YTitle=Share&Data=[4]&LoginUserId={user}");
            // Of the graphs added for each type, the test expects only the later one, with its
            // data, to remain valid.
            var graphs = (await api.Get($"{R}GetGraphsDataById?id={id}")).DataOf().Where(g => (bool)g["IsValid"]).OrderBy(g => (int)g["MRRGraphTypeId"]);
            Assert.Equal(new[] { "Revenue by year [2]", "Adoption by region [4]" }, graphs.Select(g => $"{g["GraphTitle"]} {g["GraphData"]}"));

            var map = (await api.Get($"{R}GetMapReportSegmentDataById?id={id}")).DataOf();
            // The list items under the "By Type" heading become the segment values.
            Assert.Equal(new[] { "Lithium", "Lead" }, map["SegmentDataList"][0]["ListData"].Select(i => (string)i));
            var segmentType = (long)map["SegmentDataTypeList"][0]["Value"];
            // The first call creates the segment row and returns its id; the second call for the
            // same segment type updates that row, so only one row remains.
            var segment = (await api.Post($"{R}AddAndUpdateMapSegmentationData?ReportId={id}&SegmentationSelectId={segmentType}&SegmentationType=Lithium&registrationID={user}")).DataOf();
            await api.Post($"{R}AddAndUpdateMapSegmentationData?ReportId={id}&SegmentationSelectId={segmentType}&SegmentationType=Lithium,Lead&registrationID={user}");
            var segments = (await api.Get($"{R}GetReportSegmentDataById?id={id}")).DataOf()["SegmentationDataValueList"];
            Assert.Equal("Lithium,Lead", (string)segments.Single()["Type"]);
            Assert.Equal("By Type", (string)segments.Single()["SegmentDataType"]["SegmentDataName"]);

            var segmentId = (long)segment["ReportSegmentationDataMappingId"];
            // Editing by the mapping id replaces the stored Type with "Lead".
            await api.Post($"{R}AddAndUpdateSegmentationData?ReportSegmentationDataMappingId={segmentId}&ReportId={id}&SegmentationSelectId={segmentType}&SegmentationType=Lead&registrationID={user}");
            Assert.Equal("Lead", (string)(await api.Get($"{R}GetReportSegmentDataById?id={id}")).DataOf()["SegmentationDataValueList"].Single()["Type"]);
            Assert.True((bool)(await api.Post($"{R}SegmentDelete?Id={segmentId}&LoginUserId={user}"))["IsSuccess"]);
            Assert.Empty((await api.Get($"{R}GetReportSegmentDataById?id={id}")).DataOf()["SegmentationDataValueList"]);
            Assert.Equal("Report Segmentation Data not found.", (string)(await api.Post($"{R}SegmentDelete?Id=999&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task CloneTranslatesIntoAnotherLanguage()
        {
            var id = await AddId("Hydrogen Market", "hydrogen-market");
            await api.Post($"{R}AddGraph?GraphTitle=Capacity&ReportId={id}&TypeId=1&XTitle=Year&YTitle=GW&Data=[1]&LoginUserId={user}");
            // Cloning into French returns the copy with its text translated, so the title gains a
            // "[fr] " prefix and the description still has {{Year}} replaced.
            var clone = (await api.Post($"{R}CloneCluster?ReportId={id}&LanguageId={fr}&LoginUserId={user}")).DataOf();
            Assert.Equal("[fr] Hydrogen Market", (string)clone["Title"]);
            Assert.Equal("<p>[fr] Growth to 2030.</p>", (string)clone["Description"]);
            var cloneId = (long)clone["ReportId"];
            // The clone's graph is copied with its title translated too.
            Assert.Equal("[fr] Capacity", (string)(await api.Get($"{R}GetGraphsDataById?id={cloneId}")).DataOf().Single()["GraphTitle"]);
            // The original URL, looked up under language code fr, now points to the clone.
            Assert.Equal(cloneId, (long)(await api.Get($"{R}GetURLMappingByUrlAndLanguage?Url=hydrogen-market&LanguageCode=fr")).DataOf()["ReportId"]);
            // Cloning into French again is refused, whether the source is the clone or the
            // original.
            Assert.Equal("Report with the language already exists.", (string)(await api.Post($"{R}CloneCluster?ReportId={cloneId}&LanguageId={fr}&LoginUserId={user}"))["ErrorMessage"]);
            Assert.Equal("Report with the language already exists.", (string)(await api.Post($"{R}CloneCluster?ReportId={id}&LanguageId={fr}&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task DeleteToTrashAndRestore()
        {
            var id = await AddId("Tidal Market", "tidal-market");
            // After deletion, the report drops out of the active list and appears in the trash
            // list with its creator's name.
            Assert.True((bool)(await api.Post($"{R}Delete?Id={id}&LoginUserId={user}"))["IsSuccess"]);
            Assert.Equal(0, (await Page("tidal")).TotalCount);
            var trash = await api.GetPage($"{R}GetAllThrashreport?SearchText=tidal&PageNumber=1&PageSize=10&Status=1&LanguageId={en}");
            Assert.Equal("Admin", (string)trash.Rows.Single()["RegistrationName"]);
            // Restoring puts the report back in the active list, and it can be cloned again
            // afterwards.
            Assert.True((bool)(await api.Post($"{R}RestoreReport?Id={id}&LoginUserId={user}"))["IsSuccess"]);
            Assert.Equal(1, (await Page("tidal")).TotalCount);
            Assert.Equal("[fr] Tidal Market", (string)(await api.Post($"{R}CloneCluster?ReportId={id}&LanguageId={fr}&LoginUserId={user}")).DataOf()["Title"]);
            Assert.Equal("CYBEDOR Reports not found.", (string)(await api.Post($"{R}Delete?Id=999&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task MapsAndClusterLists()
        {
            var beta = await AddId("Beta Pricing Report", "beta-pricing");
            var alpha = await AddId("Alpha Pricing Report", "alpha-pricing");
            // MapReport and MapArticle store the given ids on the report; both are read back below
            // as PRId and ArticleID.
            Assert.True((bool)(await api.Post($"{R}MapReport?PrId=5&ReportId={alpha}"))["IsSuccess"]);
            Assert.True((bool)(await api.Post($"{R}MapArticle?ArticleID=7&ReportId={alpha}"))["IsSuccess"]);
            // For the Beta report, the Global cluster listing is expected to show 2900, one of the
            // two Global license prices.
            Assert.Equal(2900m, (decimal)(await api.Get($"{R}ListByCountryCluster?ClusterId={global}")).DataOf().First(r => (long)r["ReportId"] == beta)["ClusterPrice"]);
            // All three new reports are mapped to the Pricing cluster.
            foreach (var id in new[] { beta, alpha, await AddId("Gamma Market", "gamma-market") })
                await api.Post($"{R}MapCluster?ReportId={id}&ClusterId={pricing}&registrationID={user}");
            var (rows, total) = await api.GetPage($"{R}GetAllPricingReport?PageNumber=1&PageSize=10&OrderDir=asc&ReportType=Pricing");
            // Gamma Market is mapped but not listed; the two listed titles come back with "Pricing
            // Report" removed, leaving "Alpha " and "Beta " with a trailing space.
            Assert.Equal(new[] { "Alpha ", "Beta " }, rows.Select(r => (string)r["Title"]));
            Assert.Equal(2, total);
            Assert.Equal("Beta ", (string)(await api.GetPage($"{R}GetAllPricingReport?PageNumber=1&PageSize=10&OrderDir=desc&ReportType=Pricing")).Rows[0]["Title"]);
            // Listing by the cluster name returns all three mapped reports.
            Assert.Equal(3, (await api.Get($"{R}ListByCluster?ClusterTitle=Pricing")).DataOf().Count());

            var data = (await api.Get($"{R}GetDataById?id={alpha}")).DataOf();
            Assert.Equal((5, 7), ((long)data["PRId"], (long)data["ArticleID"]));
            Assert.Equal("Report not found.", (string)(await api.Post($"{R}MapReport?PrId=5&ReportId=999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task WebsiteListsDownloadsAndFaqs()
        {
            var id = await AddId("Geothermal Market", "geothermal-market");
            // Each of these website listing endpoints includes the new report.
            foreach (var list in new[] { $"GetReportDataById?CategoryId={category}", $"GetHomePageReportDataById?CategoryId={category}", $"GetSiteMapReportDataById?CategoryId={category}", $"GetReportDataByLanguageId?LanguageId={en}", "List" })
                Assert.Contains((await api.Get(R + list)).DataOf(), r => (long)r["ReportId"] == id);
            // The test expects a match when 0 is passed for both category and clusters.
            Assert.Contains("Geothermal Market", (await api.Get($"{R}DataValueList?Status=1&LanguageId={en}&CategoryId=0&Clusters=0&SearchData=geothermal")).DataOf().Select(r => (string)r["Title"]));
            Assert.Contains("Geothermal Market", (await api.Get($"{R}DataForMetaDataDownload?LanguageId={en}&CategoryId={category}&SelectedClusters=[{global}]")).DataOf().Select(t => (string)t));
            // The POST form takes report ids in the body and returns objects carrying the URL,
            // while the GET form returns plain titles.
            Assert.Equal("geothermal-market", (string)(await api.Post($"{R}DataForMetaDataDownload", new[] { id })).DataOf().Single()["Url"]);
            Assert.Equal(2, (await api.Get($"{R}GetResearchDataTypeForDropDown")).DataOf().Count());

            // A FAQ with ContentId set to the report and TypeId 3 is listed under that report; its
            // id comes back as PCRFaqId.
            var faq = (await api.Post($"/api/Faqs/Add?LoginUserId={user}", new { PlaceholderFaqHeading = "Why geothermal?", PlaceholderFaqContent = "Heat.", ContentId = id, TypeId = 3 })).DataOf();
            Assert.Equal("Why geothermal?", (string)(await api.Get($"{R}MRRFaqsList?id={id}")).DataOf().Single()["FaqHeading"]);
            Assert.Equal("Heat.", (string)(await api.Get($"{R}GetFaqByDataById?FaqId={faq["PCRFaqId"]}")).DataOf()["FaqContent"]);
        }
    }
}
