/*
 * Drives the report checkout flow end to end over HTTP. Each test seeds a fresh report with a
 * cluster license priced at 4500. It then places an order through the checkout endpoint and
 * follows it through the unpaid and paid order listings, the payment update and the mails captured
 * by the SMTP sink. Order is the shared step that creates a billing row and yields its id, which
 * every later call keys on. The second test checks that a payment recorded more than ten minutes
 * after the order sends no mail, and that unknown ids get not-found messages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;

namespace MRR_CMS_API.Tests
{
    public class PurchaseTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        /// <summary>
        /// Seeded in the constructor, which xUnit runs for each test, so every test gets its own
        /// report. The Guid in the title keeps mail subjects and listing lookups from matching
        /// another test's rows in the shared fixture database.
        /// </summary>
        private readonly MRRReports report;
        private readonly MRRClusterLicenseMapping license;
        public PurchaseTests(ApiFactory api)
        {
            this.api = api;
            report = api.SeedReport("Solar Panel Plant Report " + Guid.NewGuid().ToString("N"));
            license = api.Seed(new MRRClusterLicenseMapping { ClusterId = report.ClusterId, ClusterPrice = 4500, License = new License() });
        }

        /// <summary>
        /// Places an order for the seeded report and license and fails the test unless the save
        /// reports success. It returns the new billing id, read from the response Url as the text
        /// between its first and second '='; for example, a Url ending in '=42' yields 42.
        /// </summary>
        private async Task<long> Order(string email)
        {
            var answer = await api.Post($"/api/Purchase/SaveMRRCheckOutData?ReportId={report.ReportId}&ClusterLicenseMappingID={license.ClusterLicenseMappingID}" +
                $"&FirstName=Kat&LastName=Johnson&Email={email}&Company=NASA&Phone=777&Address=1 Main&State=VA&City=Hampton&Country=US&Zipcode=23666&OrderNote=Invoice&JobTitle=Analyst");
            Assert.True((bool)answer["IsSuccess"]);
            return long.Parse(((string)answer["Url"]).Split('=')[1]);
        }

        [Fact]
        public async Task OrderIsSavedUnpaidThenMarkedPaidAndMailed()
        {
            var page = (await api.Get($"/api/Purchase/MRRCheckOutPage?ReportId={report.ReportId}&LicenseId={license.ClusterLicenseMappingID}")).DataOf();
            Assert.Equal(4500m, (decimal)page["License"]["ClusterPrice"]);
            Assert.Equal(report.Title, (string)page["MRRReports"]["Title"]);

            var email = Website.Unique("kat");
            var id = await Order(email);
            var (unpaid, _) = await api.GetPage("/api/ContactUs/GetOrderData?IsPaid=false&PageNumber=1&PageSize=50");
            var order = unpaid.Single(o => (long)o["MRRBillingInformationID"] == id);
            Assert.Equal(4500m, (decimal)order["TotalPrice"]);
            Assert.Equal(report.Title, (string)order["MRRReports"]["Title"]);
            // The admin notice is sent when the order is saved, before any payment. Its subject
            // carries the title and the price 4500 taken from the seeded license.
            Assert.Equal("admin@mrr.example", (string)Assert.Single(await Website.Mails(m => (string)m["subject"] == $"New report order initiated: {report.Title} at the price of 4500"))["to"][0]["address"]);

            var paid = await api.Post($"/api/Purchase/UpdateMRRBillingInformation?CMBillingInformationID={id}&StripePaymentId=pi_123");
            Assert.Equal("/Stripe/PaymentSuccess/pi_123", (string)paid["Url"]);
            Assert.Equal("Order updated successfully.", (string)paid["SuccessMessage"]);
            var (paidRows, _) = await api.GetPage("/api/ContactUs/GetOrderData?IsPaid=true&PageNumber=1&PageSize=50");
            Assert.Equal("pi_123", (string)paidRows.Single(o => (long)o["MRRBillingInformationID"] == id)["StripeTrackingID"]);
            Assert.DoesNotContain((await api.GetPage("/api/ContactUs/GetOrderData?IsPaid=false&PageNumber=1&PageSize=50")).Rows, o => (long)o["MRRBillingInformationID"] == id);
            Assert.Equal($"Your order is confirmed: {report.Title} at the price of 4500", (string)Assert.Single(await Website.MailsTo(email))["subject"]);
            Assert.Single(await Website.Mails(m => (string)m["subject"] == $"Report order paid: {report.Title} at the price of 4500"));

            var details = (await api.Get($"/api/Purchase/MRRBillingInformation?CMBillingInformationID={id}")).DataOf();
            Assert.True((bool)details["IsPaid"]);
            Assert.Equal(4500m, (decimal)details["MRRClusterLicenseMapping"]["ClusterPrice"]);
            Assert.Equal("Kat", (string)(await api.Get($"/api/ContactUs/GetOrderDataById?MRRBillingInformationID={id}")).DataOf()["FirstName"]);
        }

        [Fact]
        public async Task PaymentLaterThanTenMinutesSendsNoMailAndUnknownOrderIsNotFound()
        {
            var late = Website.Unique("late");
            // Seeded directly with a creation time eleven minutes back, so it falls outside the
            // ten-minute window; the payment update must still report success.
            var old = api.Seed(new MRRBillingInformations { MRRReportID = report.ReportId, ClusterLicenseMappingID = license.ClusterLicenseMappingID, Email = late, CreatedDate = DateTime.UtcNow.AddMinutes(-11) });
            Assert.True((bool)(await api.Post($"/api/Purchase/UpdateMRRBillingInformation?CMBillingInformationID={old.MRRBillingInformationID}&StripePaymentId=pi_late"))["IsSuccess"]);
            var onTime = Website.Unique("ontime");
            await api.Post($"/api/Purchase/UpdateMRRBillingInformation?CMBillingInformationID={await Order(onTime)}&StripePaymentId=pi_now");
            Assert.Single(await Website.MailsTo(onTime));
            // The on-time order's mail is awaited first, then half a second more. MailsTo with an
            // expected count of 0 returns on its first poll, so without this wait the empty check
            // could run before a late mail had a chance to arrive.
            await Task.Delay(500);
            Assert.Empty(await Website.MailsTo(late, 0));

            Assert.Equal("Billing Information not found.", (string)(await api.Get("/api/Purchase/MRRBillingInformation?CMBillingInformationID=9999"))["ErrorMessage"]);
            Assert.Equal("Order not found.", (string)(await api.Get("/api/ContactUs/GetOrderDataById?MRRBillingInformationID=9999"))["ErrorMessage"]);
        }
    }
}
