/*
 * Drives the MasterData endpoints over HTTP through the shared ApiFactory fixture. It checks
 * languages, research data types and segment data through add, duplicate refusal, update, paged
 * search, lookup by id and delete. xUnit keeps one ApiFactory for the whole class but builds a new
 * class instance per test, so each test gets its own user from AddUser while sharing the rest of
 * the fixture's state with the other test. Writes are mostly checked by what a later read returns,
 * not by their own reply.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class MasterDataTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        /// <summary>
        /// Id of the user created for the current test; every write here passes it as
        /// registrationID.
        /// </summary>
        private readonly long user;
        public MasterDataTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task LanguagesAddUpdateDeleteAndSiteMap()
        {
            // The reply is not checked. The row matters later, where the site map is expected to
            // hold only "de" even though this English row exists.
            await api.Post($"/api/MasterData/AddLanguage?LanguageName=English&LanguageEnglishName=en&DataSetLanguageCode=en-US&IsStatus=true&registrationID={user}");
            Assert.True((bool)(await api.Post($"/api/MasterData/AddLanguage?LanguageName=Deutsch&LanguageEnglishName=de&DataSetLanguageCode=de-DE&IsStatus=true&registrationID={user}"))["IsSuccess"]);
            // The name differs from "Deutsch" in case and by a trailing space, and no
            // DataSetLanguageCode is sent. The add is still refused, and the error echoes the
            // LanguageEnglishName value "de".
            Assert.Equal("de already exists.", (string)(await api.Post($"/api/MasterData/AddLanguage?LanguageName=deutsch &LanguageEnglishName=de&IsStatus=true&registrationID={user}"))["ErrorMessage"]);

            // The id is taken from the full list by name because AddLanguage's reply is not read
            // for it; Single fails the test if zero or several rows match.
            var id = (long)(await api.Get("/api/MasterData/GetAllLanguage")).DataOf().Single(l => (string)l["LanguageName"] == "Deutsch")["LanguageID"];
            // Only DataSetLanguageCode changes, from de-DE to de-AT, so the read-back below proves
            // the update was stored.
            await api.Post($"/api/MasterData/UpdateLanguage?LanguageId={id}&LanguageName=Deutsch&LanguageEnglishName=de&DataSetLanguageCode=de-AT&IsStatus=true&registrationID={user}");
            Assert.Equal("de-AT", (string)(await api.Get($"/api/MasterData/GetLanguageById?LanguageId={id}")).DataOf()["DataSetLanguageCode"]);
            // The site map is expected to return exactly one code, "de", though the English row
            // added above is also present.
            Assert.Equal(new[] { "de" }, (await api.Get("/api/MasterData/GetAllLanguageForSiteMap")).DataOf().Select(l => (string)l["LanguageCode"]));

            Assert.True((bool)(await api.Post($"/api/MasterData/DeleteLanguage?LanguageId={id}&registrationID={user}"))["IsSuccess"]);
            Assert.DoesNotContain((await api.Get("/api/MasterData/GetAllLanguage")).DataOf(), l => (long)l["LanguageID"] == id);
            // An unknown id gets different messages from delete and from lookup, and the test pins
            // both texts.
            Assert.Equal("No Language found.", (string)(await api.Post($"/api/MasterData/DeleteLanguage?LanguageId=9999&registrationID={user}"))["ErrorMessage"]);
            Assert.Equal("Language not found.", (string)(await api.Get("/api/MasterData/GetLanguageById?LanguageId=9999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task ResearchDataTypesAndSegmentsPageSearchAndDelete()
        {
            await api.Post($"/api/MasterData/AddResearchDataType?ResearchDataTypeName=Volume&registrationID={user}");
            await api.Post($"/api/MasterData/AddResearchDataType?ResearchDataTypeName=Value&registrationID={user}");
            // Names are compared without regard to case, so "VOLUME" clashes with "Volume".
            Assert.False((bool)(await api.Post($"/api/MasterData/AddResearchDataType?ResearchDataTypeName=VOLUME&registrationID={user}"))["IsSuccess"]);
            // The search is a substring match: "vol" hits "Volume" but not "Value", giving a total
            // of 1.
            var (types, total) = await api.GetPage("/api/MasterData/GetResearchDataTypeData?SearchText=vol&PageNumber=1&PageSize=10");
            Assert.Equal(1, total);
            var typeId = (long)types.Single()["ResearchDataTypeId"];
            // Renaming to a name another row already holds is refused.
            Assert.False((bool)(await api.Post($"/api/MasterData/UpdateResearchDataType?ResearchDataTypeId={typeId}&ResearchDataTypeName=Value&registrationID={user}"))["IsSuccess"]);
            // A rename to a free name goes through and is read back by id below.
            await api.Post($"/api/MasterData/UpdateResearchDataType?ResearchDataTypeId={typeId}&ResearchDataTypeName=Volume (units)&registrationID={user}");
            Assert.Equal("Volume (units)", (string)(await api.Get($"/api/MasterData/GetResearchDataTypeById?ResearchDataTypeId={typeId}")).DataOf()["ResearchDataTypeName"]);

            await api.Post($"/api/MasterData/AddSegmentData?SegmentDataName=By region&registrationID={user}");
            await api.Post($"/api/MasterData/AddSegmentData?SegmentDataName=By type&registrationID={user}");
            // Both segments match "by". Sorted ascending they are "By region" then "By type", so
            // page 2 of size 1 holds just "By type", while the count still reports both.
            var (segments, count) = await api.GetPage("/api/MasterData/GetSegmentData?SearchText=by&PageNumber=2&PageSize=1&OrderBy=SegmentDataName&OrderDir=asc");
            Assert.Equal(2, count);
            var segmentId = (long)segments.Single()["SegmentDataId"];
            Assert.Equal("By type", (string)segments.Single()["SegmentDataName"]);
            await api.Post($"/api/MasterData/UpdateSegmentData?SegmentDataId={segmentId}&SegmentDataName=By product&registrationID={user}");
            Assert.Equal("By product", (string)(await api.Get($"/api/MasterData/GetSegmentDataById?SegmentDataId={segmentId}")).DataOf()["SegmentDataName"]);
            // After "By type" (renamed "By product") is deleted, the full list and the search
            // count both show only "By region".
            await api.Post($"/api/MasterData/DeleteSegmentData?SegmentDataId={segmentId}&registrationID={user}");
            Assert.Equal(new[] { "By region" }, (await api.Get("/api/MasterData/GetAllSegmentData")).DataOf().Select(s => (string)s["SegmentDataName"]));
            Assert.Equal(1, (await api.GetPage("/api/MasterData/GetSegmentData?SearchText=by&PageNumber=1&PageSize=10")).TotalCount);
        }
    }
}
