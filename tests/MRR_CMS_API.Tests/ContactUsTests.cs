/*
 * Posts contact, blog, publisher and customization enquiries, mostly as query strings. It checks
 * that each one is saved, mailed, found by search and, where an endpoint exists, soft deleted.
 * Every address comes from Website.Unique and is read back with Website.MailsTo, where exactly one
 * mail is expected. Deletes are made as a user created inside each test.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class ContactUsTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        public ContactUsTests(ApiFactory api) { this.api = api; }

        /// <summary>
        /// Fields shared by the contact, blog and publisher posts. AreaOfIntrest=Energy is what
        /// appears in the contact mail's subject.
        /// </summary>
        private const string Form = "Country=US&CompanyName=Navy&PhoneNo=555&AreaOfIntrest=Energy&Message=Hello&Accepct=true&JobTitle=Admiral";

        [Fact]
        public async Task ContactAndBlogEnquiryAreSavedMailedSearchedAndDeleted()
        {
            var grace = Website.Unique("grace");
            var hedy = Website.Unique("hedy");
            var contact = (await api.Post($"/api/ContactUs/Add?FirstName=Grace&LastName=Hopper&CompanyEmailAddress={grace}&ContactType=1&{Form}")).DataOf();
            var blog = (await api.Post($"/api/ContactUs/AddBlogEnquery?FirstName=Hedy&LastName=Lamarr&CompanyEmailAddress={hedy}&ContactType=2&BlogTitle=Frequency hopping&{Form}")).DataOf();
            Assert.Equal("Frequency hopping", (string)blog["BlogTitle"]);
            // The subjects differ by kind: the contact mail names AreaOfIntrest, while the blog
            // mail names BlogTitle.
            Assert.Equal("Your Contact Us Enquiry: Energy", (string)Assert.Single(await Website.MailsTo(grace))["subject"]);
            Assert.Equal("Your Blog Enquiry: Frequency hopping", (string)Assert.Single(await Website.MailsTo(hedy))["subject"]);

            var (rows, total) = await api.GetPage("/api/ContactUs/GetContactUsData?SearchText=HOPPER&PageNumber=1&PageSize=10");
            Assert.Equal(1, total);
            Assert.Equal(grace, (string)rows.Single()["CompanyEmailAddress"]);
            // The blog enquiry is counted with the contact enquiry in the unfiltered total of 2,
            // and GetDataById reads it back.
            Assert.Equal(2, (await api.GetPage("/api/ContactUs/GetContactUsData?PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal("Hedy", (string)(await api.Get($"/api/ContactUs/GetDataById?ContactUsID={blog["ContactUsID"]}")).DataOf()["FirstName"]);

            var user = api.AddUser(Website.Unique("admin"));
            Assert.True((bool)(await api.Post($"/api/ContactUs/DeleteContact?LoginUserID={user}&ContactUsID={contact["ContactUsID"]}"))["IsSuccess"]);
            Assert.Equal(0, (await api.GetPage("/api/ContactUs/GetContactUsData?SearchText=hopper&PageNumber=1&PageSize=10")).TotalCount);
            // After the contact enquiry is deleted, only the blog enquiry is listed, and the
            // search for it totals 0.
            Assert.Equal(new[] { "Hedy" }, (await api.Get("/api/ContactUs/ListOfContactUs")).DataOf().Select(c => (string)c["FirstName"]));
            Assert.Equal("Contact Us not found.", (string)(await api.Post($"/api/ContactUs/DeleteContact?LoginUserID={user}&ContactUsID=9999"))["ErrorMessage"]);
            Assert.Equal("Contact Us not found.", (string)(await api.Get("/api/ContactUs/GetDataById?ContactUsID=9999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task PublisherIsSavedListedAndDeleted()
        {
            var tim = Website.Unique("tim");
            var publisher = (await api.Post($"/api/ContactUs/AddPublisher?FirstName=Tim&LastName=Berners&CompanyEmailAddress={tim}&{Form}")).DataOf();
            // The saved Name joins FirstName and LastName with one space.
            Assert.Equal("Tim Berners", (string)publisher["Name"]);
            Assert.Contains("Become a Publisher", (string)Assert.Single(await Website.MailsTo(tim))["subject"]);
            Assert.Equal(1, (await api.GetPage("/api/ContactUs/GetPublisherData?SearchText=berners&PageNumber=1&PageSize=10")).TotalCount);
            Assert.Equal(tim, (string)(await api.Get($"/api/ContactUs/GetDataPublisherById?PublisherId={publisher["PublisherId"]}")).DataOf()["CompanyEmailAddress"]);

            var user = api.AddUser(Website.Unique("admin"));
            Assert.True((bool)(await api.Post($"/api/ContactUs/DeletePublisher?LoginUserID={user}&PublisherId={publisher["PublisherId"]}"))["IsSuccess"]);
            // With the only publisher in this class deleted, the list answers an error rather than
            // an empty list.
            Assert.Equal("No Publisher found.", (string)(await api.Get("/api/ContactUs/ListOfPublisher"))["ErrorMessage"]);
            Assert.Equal("Publisher not found.", (string)(await api.Get("/api/ContactUs/GetDataPublisherById?PublisherId=9999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task CustomizationRequestIsSavedAndMailed()
        {
            var linus = Website.Unique("linus");
            // This post uses its own field names (Name, Email, Mobile, ReportName,
            // CustomizationType, Timeline) instead of Form.
            var saved = (await api.Post($"/api/ContactUs/AddRequestCustomization?Name=Linus&Company=Kernel&Email={linus}&Mobile=3&ReportName=Solar Report&CustomizationType=Regional&Timeline=2 weeks&Message=EU split")).DataOf();
            Assert.Equal("Regional", (string)saved["CustomizationType"]);
            var mail = Assert.Single(await Website.MailsTo(linus));
            Assert.Equal("Your Customization Request: Solar Report", (string)mail["subject"]);
            // The mail body joins Message, CustomizationType and Timeline into the one phrase
            // asserted here.
            Assert.Contains("EU split (Regional, timeline: 2 weeks)", (string)mail["html"]);
        }
    }
}
