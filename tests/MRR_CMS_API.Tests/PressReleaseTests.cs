/*
 * Tests the PressRelease endpoints through the shared ApiFactory, mixing HTTP calls with rows
 * written straight into the DatabaseContext via Seed. Languages "en" and "fr" are looked up or
 * created for each test instance. Each test makes fresh categories, so counts by category start at
 * zero. The Add helper fills every text field, so read-backs and clones can be compared field by
 * field. The tests cover reads by URL and language with a linked report, cloning into French,
 * duplicate and remapping rules on add and update, filtered paging, and soft delete.
 */
using System.Linq;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.Extensions.DependencyInjection;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json.Linq;

namespace MRR_CMS_API.Tests
{
    // The clone needs the translation stand-in (stubs/translation-server.js, port 5101), as .ci/run starts it.
    public class PressReleaseTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        /// <summary>
        /// Ids of the test user and of the "en" and "fr" language rows; en is the default language
        /// for Add.
        /// </summary>
        private readonly long user, en, fr;
        public PressReleaseTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
            en = Language("en");
            fr = Language("fr");
        }

        /// <summary>
        /// Returns the id of the language row with this code, seeding one when none exists.
        /// FirstOrDefault on a long yields 0 for no match, so 0 means missing. Since the
        /// constructor runs for every test, this reuse stops the code from piling up duplicate
        /// language rows.
        /// </summary>
        private long Language(string code)
        {
            // A scope is created to resolve the scoped DatabaseContext outside a request, and it
            // is disposed on return.
            using var scope = api.Services.CreateScope();
            var id = scope.ServiceProvider.GetRequiredService<DatabaseContext>().Languages.Where(l => l.LanguageCode == code).Select(l => l.LanguageID).FirstOrDefault();
            return id != 0 ? id : api.Seed(new Language { LanguageCode = code }).LanguageID;
        }

        /// <summary>
        /// A new category per call keeps each test's category counts apart from other tests sharing
        /// the fixture.
        /// </summary>
        private long NewCategory() => api.Seed(new Category()).CategoryId;

        /// <summary>
        /// Posts a press release in the given category. A language of 0 maps to en, and status
        /// defaults to 1. Description holds nested HTML so the clone test can see how markup is
        /// treated.
        /// </summary>
        private Task<JObject> Add(string title, string url, long category, long language = 0, int status = 1)
            => api.Post($"/api/PressRelease/Add?CategoryIdMapping={category}&LoginUserId={user}", new
            {
                Title = title, Url = url, ShortDescription = "Short " + title, Description = "<p>About <b>" + title + "</b></p>",
                MetaTitle = "Meta " + title, LanguageId = language == 0 ? en : language, status, IsActive = true
            });

        /// <summary>
        /// Reads the public view of a release by its URL and a language code.
        /// </summary>
        private Task<JObject> ReadByUrl(string url, string code) => api.Get($"/api/PressRelease/GetURLMappingByUrlAndLanguage?Url={url}&LanguageCode={code}");

        [Fact]
        public async Task AddReadByUrlWithReportAndCloneIntoAnotherLanguage()
        {
            var category = NewCategory();
            var id = (long)(await Add("Solar grows", "solar-grows", category)).DataOf()["PRId"];
            // A cluster with one license mapping and a report pointing at the release give the URL
            // read a full object graph to return.
            var cluster = api.Seed(new MRRCluster());
            var license = api.Seed(new License());
            api.Seed(new MRRClusterLicenseMapping { ClusterId = cluster.ClusterId, LicenseId = license.LicenseId });
            api.Seed(new MRRReports { Title = "Solar Report", PRId = id, CategoryId = category, LanguageId = en, ClusterId = cluster.ClusterId, IsActive = true, CreatedBy = user });

            // The code is sent as "EN" and still matches the "en" language.
            var english = (await ReadByUrl("solar-grows", "EN")).DataOf();
            Assert.Equal("Solar grows", (string)english["Title"]);
            Assert.Equal("Solar Report", (string)english["MRRReports"]["Title"]);
            Assert.Equal(license.LicenseId, (long)english["MRRReports"]["MRRCluster"]["MRRClusterLicenseMapping"].Single()["License"]["LicenseId"]);
            var admin = (await api.Get($"/api/PressRelease/GetPressReleaseDataById?PRId={id}")).DataOf();
            Assert.Equal("Solar Report", (string)admin["MRRReports"]["Title"]);
            // The admin read carries the category mapping together with its Category.
            Assert.Equal(category, (long)admin["PressReleaseCategoryMappings"].Single()["Category"]["CategoryId"]);

            // ErrorMessage is passed as the assertion message, so a failed clone shows the
            // server's reason.
            var clone = await api.Post($"/api/PressRelease/ClonePressReleaseByLanguage?PRId={id}&LanguageId={fr}&LoginUserId={user}");
            Assert.True((bool)clone["IsSuccess"], (string)clone["ErrorMessage"]);
            var french = (await ReadByUrl("solar-grows", "fr")).DataOf();
            // The reply's Url points at the edit page of the new release, whose id is found by
            // reading the French copy through the same URL.
            Assert.Equal("/PressReleaseBackend/Edit/" + french["PRId"], (string)clone["Url"]);
            Assert.Equal("[fr] Solar grows", (string)french["Title"]);
            Assert.Equal("[fr] Short Solar grows", (string)french["ShortDescription"]);
            // Tags stay intact, and "About " and "Solar grows" are each prefixed, so every HTML
            // text node is translated on its own.
            Assert.Equal("<p>[fr] About <b>[fr] Solar grows</b></p>", (string)french["Description"]);
            Assert.Equal("[fr] Meta Solar grows", (string)french["MetaTitle"]);
            // Both releases share the URL, so the French copy lists both codes; sorting makes the
            // check independent of the order returned.
            Assert.Equal(new[] { "en", "fr" }, french["PressReleaseURLLanguageCodeList"].Select(c => (string)c).OrderBy(c => c));
            // The category mapping is copied to the clone and read back as the id in string form.
            Assert.Equal(category.ToString(), (string)(await api.Get($"/api/PressRelease/GetDataById?Id={french["PRId"]}")).DataOf()["PressReleaseCategoryMapping"]);

            // A second clone into the same language is refused.
            var again = await api.Post($"/api/PressRelease/ClonePressReleaseByLanguage?PRId={id}&LanguageId={fr}&LoginUserId={user}");
            Assert.Equal("Press Release with the language already exists.", (string)again["ErrorMessage"]);
            Assert.Equal("Language not found.", (string)(await api.Post($"/api/PressRelease/ClonePressReleaseByLanguage?PRId={id}&LanguageId=9999&LoginUserId={user}"))["ErrorMessage"]);
            Assert.Equal("Press Release not found.", (string)(await api.Post($"/api/PressRelease/ClonePressReleaseByLanguage?PRId=9999&LanguageId={fr}&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task AddRefusesDuplicatesAndUpdateRemapsCategoriesAndUrl()
        {
            long first = NewCategory(), second = NewCategory();
            var id = (long)(await Add("Wind rises", "wind-rises", first)).DataOf()["PRId"];
            // A repeated title is refused with the title echoed, and a repeated URL is refused
            // with the URL echoed.
            Assert.Equal("Wind rises already exists.", (string)(await Add("Wind rises", "other-url", first))["ErrorMessage"]);
            Assert.Equal("wind-rises already exists.", (string)(await Add("Other title", "wind-rises", first))["ErrorMessage"]);
            // An add without CategoryIdMapping still succeeds.
            Assert.True((bool)(await api.Post($"/api/PressRelease/Add?LoginUserId={user}", new { Title = "Uncategorised", Url = "uncategorised", LanguageId = en }))["IsSuccess"]);

            // Update replaces the category mapping with the one in the query and changes the title
            // and URL.
            var updated = await api.Post($"/api/PressRelease/Update?CategoryIdMapping={second}&LoginUserId={user}",
                new { PRId = id, Title = "Wind soars", Url = "wind-soars", LanguageId = en, status = 1, IsActive = true });
            Assert.True((bool)updated["IsSuccess"]);
            var read = (await api.Get($"/api/PressRelease/GetDataById?Id={id}")).DataOf();
            Assert.Equal("Wind soars", (string)read["Title"]);
            Assert.Equal(second.ToString(), (string)read["PressReleaseCategoryMapping"]);
            // The first category loses the release and the second gains it.
            Assert.Equal(0, (await api.GetPage($"/api/PressRelease/LoadDataTableWithPagination?CategoryId={first}&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(1, (await api.GetPage($"/api/PressRelease/LoadDataTableWithPagination?CategoryId={second}&PageNumber=1&PageSize=10")).TotalCount);
            // The URLMapping row moved to the new URL, so the old one is free again.
            Assert.True((bool)(await Add("Wind rises again", "wind-rises", first))["IsSuccess"]);

            // An unknown PRId on update reports "PressRelease not found.", without the space used
            // in the clone's message.
            Assert.Equal("PressRelease not found.", (string)(await api.Post($"/api/PressRelease/Update?CategoryIdMapping={first}&LoginUserId={user}", new { PRId = 9999, Title = "x" }))["ErrorMessage"]);
        }

        [Fact]
        public async Task PagesByCategoryLanguageAndPublishedEnglish()
        {
            long category = NewCategory(), other = NewCategory();
            // alpha and beta are English and gamma French, all in one category; delta is in
            // another category with status 0.
            await Add("Tide alpha", "tide-alpha", category);
            await Add("Tide beta", "tide-beta", category);
            await Add("Tide gamma", "tide-gamma", category, fr);
            await Add("Tide delta", "tide-delta", other, en, 0);

            // Category paging spans languages. Sorted by title the three are alpha, beta, gamma,
            // so page 2 of size 2 holds gamma alone.
            var (rows, total) = await api.GetPage($"/api/PressRelease/LoadDataTableWithPagination?CategoryId={category}&SearchText=tide&PageNumber=2&PageSize=2&OrderBy=Title&OrderDir=asc");
            Assert.Equal(3, total);
            Assert.Equal("Tide gamma", (string)rows.Single()["Title"]);
            // The search ignores case, so "BETA" finds one row.
            Assert.Equal(1, (await api.GetPage($"/api/PressRelease/LoadDataTableWithPagination?CategoryId={category}&SearchText=BETA&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(3, (await api.Get($"/api/PressRelease/PressReleaseCategoryData?CategoryId={category}")).DataOf().Count());

            Assert.Equal("Tide gamma", (string)(await api.GetPage($"/api/PressRelease/GetPressReleaseData?languageId={fr}&SearchText=tide&PageNumber=1&PageSize=10")).Rows.Single()["Title"]);
            // languageId=0 applies no language filter, so all four "tide" rows count, including
            // delta with status 0.
            Assert.Equal(4, (await api.GetPage("/api/PressRelease/GetPressReleaseData?languageId=0&SearchText=tide&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(4, (await api.Get("/api/PressRelease/GetDataBySearchText?searchText=Tide")).DataOf().Count());

            // The frontend list drops gamma (fr) and delta (status 0); sorted by title descending,
            // beta comes before alpha.
            var published = await api.GetPage("/api/PressRelease/GetPressReleaseDataForFrontend?SearchText=tide&PageNumber=1&PageSize=10&OrderBy=Title&OrderDir=desc");
            Assert.Equal(new[] { "Tide beta", "Tide alpha" }, published.Rows.Select(r => (string)r["Title"]));
            Assert.Equal(2, published.TotalCount);
        }

        [Fact]
        public async Task SoftDeleteHidesAndFreesUrlAndUnknownIsNotFound()
        {
            var category = NewCategory();
            var id = (long)(await Add("Doomed news", "doomed-news", category)).DataOf()["PRId"];
            // After this soft delete the release is gone from both lists, the category page and
            // the URL read, and its title and URL can be added again.
            Assert.True((bool)(await api.Post($"/api/PressRelease/Delete?Id={id}&LoginUserId={user}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/PressRelease/List")).DataOf(), p => (long)p["PRId"] == id);
            Assert.DoesNotContain((await api.Get("/api/PressRelease/PressReleaseList")).DataOf(), p => (long)p["PRId"] == id);
            Assert.Equal(0, (await api.GetPage($"/api/PressRelease/LoadDataTableWithPagination?CategoryId={category}&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal("Press Release not found.", (string)(await ReadByUrl("doomed-news", "en"))["ErrorMessage"]);
            Assert.True((bool)(await Add("Doomed news", "doomed-news", category))["IsSuccess"]);

            // An unknown language code gets the same not-found message as a deleted release.
            Assert.Equal("Press Release not found.", (string)(await ReadByUrl("doomed-news", "xx"))["ErrorMessage"]);
            // Unknown ids on delete and on both by-id reads report "PressRelease not found.".
            Assert.Equal("PressRelease not found.", (string)(await api.Post($"/api/PressRelease/Delete?Id=9999&LoginUserId={user}"))["ErrorMessage"]);
            Assert.Equal("PressRelease not found.", (string)(await api.Get("/api/PressRelease/GetDataById?Id=9999"))["ErrorMessage"]);
            Assert.Equal("PressRelease not found.", (string)(await api.Get("/api/PressRelease/GetPressReleaseDataById?PRId=9999"))["ErrorMessage"]);
        }
    }
}
