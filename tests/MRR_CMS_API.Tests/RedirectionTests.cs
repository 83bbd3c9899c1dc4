/*
 * Exercises the URL redirection endpoints in one test. Two mappings are added, then the test
 * checks lookup by old URL, edit, search, delete and the not-found answers for an unknown id, in
 * sequence.
 */
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class RedirectionTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public RedirectionTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task OldUrlResolvesToItsNewOneUntilDeleted()
        {
            var added = (await api.Post("/api/Redirection/Add", new { OldUrl = "/reports/solar-panel", NewUrl = "/mrrreports/solar-pv", ModifiedBy = user })).DataOf();
            await api.Post("/api/Redirection/Add", new { OldUrl = "/blog/wind", NewUrl = "/blogs/wind", ModifiedBy = user });
            // The padded, mixed-case query decodes to ' /Reports/Solar-Panel ', so the lookup is
            // expected to trim and ignore case when matching the stored '/reports/solar-panel'.
            Assert.Equal("/mrrreports/solar-pv", (string)(await api.Get("/api/Redirection/GetDataByUrl?url=%20/Reports/Solar-Panel%20")).DataOf()["NewUrl"]);
            Assert.False((bool)(await api.Get("/api/Redirection/GetDataByUrl?url=/reports/none"))["IsSuccess"]);

            added["NewUrl"] = "/mrrreports/solar-photovoltaic";
            // Posts back the object returned by Add with only NewUrl changed, so RedirectionId and
            // the other fields still identify the same row.
            await api.Post("/api/Redirection/Update", added);
            Assert.Equal("/mrrreports/solar-photovoltaic", (string)(await api.Get("/api/Redirection/GetDataByUrl?url=/reports/solar-panel")).DataOf()["NewUrl"]);
            Assert.Equal(1, (await api.GetPage("/api/Redirection/GetRedirectionData?SearchText=photovoltaic&PageNumber=1&PageSize=10")).TotalCount);

            Assert.True((bool)(await api.Post($"/api/Redirection/Delete?Id={added["RedirectionId"]}"))["IsSuccess"]);
            Assert.False((bool)(await api.Get("/api/Redirection/GetDataByUrl?url=/reports/solar-panel"))["IsSuccess"]);
            // Only the '/blog/wind' mapping is left. This holds because no other test in this
            // class adds redirections to the fixture database.
            Assert.Single((await api.Get("/api/Redirection/List")).DataOf());
            Assert.Equal(0, (await api.GetPage("/api/Redirection/GetRedirectionData?SearchText=photovoltaic&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal("Url not found.", (string)(await api.Post("/api/Redirection/Delete?Id=999"))["ErrorMessage"]);
            Assert.False((bool)(await api.Post("/api/Redirection/Update", new { RedirectionId = 999, OldUrl = "x", NewUrl = "y" }))["IsSuccess"]);
        }
    }
}
