/*
 * Holds shared helpers and the sample-request tests. Website extends the fixture so it can seed a
 * report under a cluster, and it polls the maildev inbox. Its filters use unique addresses or
 * subjects, so tests sharing the sink do not see each other's mails. RequestSempleTests posts
 * request forms through Ask. It then checks the stored request, the listings it lands in, the
 * mails to visitor and admin, deletion and not-found answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.Extensions.DependencyInjection;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json.Linq;

namespace MRR_CMS_API.Tests
{
    // Rows the website forms refer to (reports, licenses, insights), and the mails the SMTP sink received.
    public static class Website
    {
        // A report in the cluster, which is made first if the database does not hold it yet.
        public static MRRReports SeedReport(this ApiFactory api, string title, long clusterId = 77, int status = 1)
        {
            // The cluster is looked up in its own scope, so the context is released before Seed
            // adds rows. The cluster is added only when Find returns null, so repeated calls with
            // the same clusterId reuse one row.
            using (var scope = api.Services.CreateScope())
            {
                if (scope.ServiceProvider.GetRequiredService<DatabaseContext>().MRRCluster.Find(clusterId) == null)
                    api.Seed(new MRRCluster { ClusterId = clusterId, ClusterName = "Cluster " + clusterId });
            }
            // Url is the title lowercased with spaces replaced by hyphens; for example, 'Hydrogen
            // Plant Report' becomes 'hydrogen-plant-report'.
            return api.Seed(new MRRReports
            {
                Title = title, Url = title.ToLower().Replace(' ', '-'), ClusterId = clusterId, Status = status, IsActive = true,
                Category = new Category { CategoryName = "Energy" }, Language = new Language(), Registration = new Registration { Name = "Admin" }
            });
        }

        // The mails that match, polled from maildev's REST API (the services do not await sending).
        public static async Task<List<JToken>> Mails(Func<JToken, bool> match, int expected = 1)
        {
            using var http = new HttpClient();
            // Polls until at least the expected number of mails match or the 51st poll (i == 50)
            // is reached, waiting 200 ms between polls, so roughly ten seconds at most. It then
            // returns whatever matched, which may be fewer than expected. With expected 0 it
            // returns on the first poll.
            for (var i = 0; ; i++)
            {
                var mails = JArray.Parse(await http.GetStringAsync("http://127.0.0.1:1080/api/email")).Where(match).ToList();
                if (mails.Count >= expected || i == 50) return mails;
                await Task.Delay(200);
            }
        }

        public static Task<List<JToken>> MailsTo(string address, int expected = 1)
            => Mails(m => m["to"].Any(t => (string)t["address"] == address), expected);

        public static string Unique(string name) => $"{name}.{Guid.NewGuid():N}@example.com";
    }

    public class RequestSempleTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public RequestSempleTests(ApiFactory api) { this.api = api; }

        /// <summary>
        /// Posts the sample-request form for the given address, target id and request type. The
        /// same id parameter carries a report id or, with type 7, an insight id.
        /// </summary>
        private Task<JObject> Ask(string email, long reportId, int type) => api.Post(
            $"/api/RequestSemple/Add?FName=Ada&LName=Lovelace&Email={email}&Country=UK&Phone=0123&Title=CTO&Company=Engines&Description=Please&ReportId={reportId}&RequestType={type}");

        [Fact]
        public async Task SampleRequestIsSavedAndMailedToVisitorAndAdmin()
        {
            var report = api.SeedReport("Wind Turbine Cost Report " + Guid.NewGuid().ToString("N"));
            var email = Website.Unique("ada");
            var answer = await Ask(email, report.ReportId, 1);
            Assert.True((bool)answer["IsSuccess"]);
            Assert.Equal("/checkout/thanks", (string)answer["Url"]);
            var saved = (await api.Get($"/api/ContactUs/GetDataRequestById?RequestId={answer.DataOf()["RequestId"]}")).DataOf();
            Assert.Equal("Ada Lovelace", (string)saved["Name"]);

            var mail = Assert.Single(await Website.MailsTo(email));
            Assert.Contains(report.Title, (string)mail["subject"]);
            Assert.Contains("Please", (string)mail["html"]);
            var admin = Assert.Single(await Website.Mails(m => (string)m["subject"] == "New Sample Request: " + report.Title));
            Assert.Equal("admin@mrr.example", (string)admin["to"][0]["address"]);
            // A report id that no seeded row uses is still expected to be accepted.
            Assert.True((bool)(await Ask(Website.Unique("ada"), 999999, 1))["IsSuccess"]);
        }

        [Fact]
        public async Task InsightEnquiriesAreListedApartAndDeletedSoftly()
        {
            var report = api.SeedReport("Hydrogen Plant Report");
            var insight = api.Seed(new Insights { InsightTitle = "Battery storage outlook", Category = new Category { CategoryName = "Energy" } });
            var email = Website.Unique("alan");
            var reportRequest = (long)(await Ask(email, report.ReportId, 2)).DataOf()["RequestId"];
            var insightRequest = (long)(await Ask(email, insight.InsightID, 7)).DataOf()["RequestId"];

            var (requests, _) = await api.GetPage("/api/ContactUs/GetRequestData?PageNumber=1&PageSize=50");
            var (insights, _) = await api.GetPage("/api/ContactUs/GetInsightsRequestData?PageNumber=1&PageSize=50");
            Assert.Contains(requests, r => (long)r["RequestId"] == reportRequest);
            Assert.DoesNotContain(requests, r => (long)r["RequestId"] == insightRequest);
            // Exact equality requires this to be the only insight request in the fixture database.
            // That holds because no other test here posts type 7.
            Assert.Equal(new[] { insightRequest }, insights.Select(r => (long)r["RequestId"]));
            // Waits for two mails to the address, one per request, and expects one of them to name
            // the insight title.
            Assert.Contains(await Website.MailsTo(email, 2), m => ((string)m["subject"]).Contains("insight: Battery storage outlook"));

            var user = api.AddUser(Website.Unique("admin"));
            Assert.True((bool)(await api.Post($"/api/ContactUs/DeleteRequest?LoginUserID={user}&RequestId={insightRequest}"))["IsSuccess"]);
            Assert.Equal(0, (await api.GetPage("/api/ContactUs/GetInsightsRequestData?PageNumber=1&PageSize=50")).TotalCount);
            Assert.DoesNotContain((await api.Get("/api/ContactUs/ListOfRequestSample")).DataOf(), r => (long)r["RequestId"] == insightRequest);
            Assert.Equal("Request not found.", (string)(await api.Post($"/api/ContactUs/DeleteRequest?LoginUserID={user}&RequestId=9999"))["ErrorMessage"]);
            Assert.Equal("Request not found.", (string)(await api.Get("/api/ContactUs/GetDataRequestById?RequestId=9999"))["ErrorMessage"]);
        }
    }
}
