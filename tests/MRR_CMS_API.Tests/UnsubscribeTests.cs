/*
 * Checks that unsubscribe requests are stored once per address, compared without regard to case.
 * It also checks that listing and search return the stored rows.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class UnsubscribeTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public UnsubscribeTests(ApiFactory api) { this.api = api; }

        [Fact]
        public async Task RepeatRequestIsKeptOnce()
        {
            var first = await api.Post("/api/Unsubscribe/AddUnsubscribeEmail?email=jane@acme.test&unsubscribeReason=Too%20many");
            // Differs from the first address only in case. The test expects success with an
            // 'already exists' message, and the first reason is kept.
            var again = await api.Post("/api/Unsubscribe/AddUnsubscribeEmail?email=Jane@ACME.test&unsubscribeReason=Again");
            await api.Post("/api/Unsubscribe/AddUnsubscribeEmail?email=bob@corp.test&unsubscribeReason=Moved");
            Assert.Equal("Too many", (string)first.DataOf()["Reason"]);
            Assert.True((bool)again["IsSuccess"]);
            Assert.Equal("Email already exists.", (string)again["SuccessMessage"]);
            Assert.Equal("unsubscribe-success", (string)again["Url"]);

            var all = (await api.Get("/api/Unsubscribe/ListOfUnsubscribe")).DataOf();
            // Only two rows remain, with the repeated address in its first-entered spelling, since
            // the repeat was not stored.
            Assert.Equal(new[] { "bob@corp.test", "jane@acme.test" }, all.Select(u => (string)u["Email"]).OrderBy(e => e));
            var (rows, total) = await api.GetPage("/api/Unsubscribe/GetUnsubscribeData?SearchText=ACME&PageNumber=1&PageSize=10");
            Assert.Equal(1, total);
            Assert.Equal("Too many", (string)rows.Single()["Reason"]);
        }
    }
}
