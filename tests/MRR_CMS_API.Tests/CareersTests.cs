/*
 * Drives the Careers endpoints through add, update, lookup and soft delete, and checks the country
 * list they serve. The constructor creates a user whose id goes out as LoginUserId on every write.
 * The first test starts by expecting the not-found message from List, which holds only because no
 * other test in this class adds careers.
 */
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;

namespace MRR_CMS_API.Tests
{
    public class CareersTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public CareersTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task OpeningsAddedEditedAndSoftDeleted()
        {
            Assert.Equal("No Carees found.", (string)(await api.Get("/api/Careers/List"))["ErrorMessage"]);
            await api.Post($"/api/Careers/Add?Name=Analyst&Location=Pune&Description=Research&LoginUserId={user}");
            await api.Post($"/api/Careers/Add?Name=Engineer&Location=Berlin&Description=Pipelines&LoginUserId={user}");
            // A second Analyst is refused even with no other fields, so the name is checked for
            // uniqueness on add.
            Assert.Equal("Career Name already exists.", (string)(await api.Post($"/api/Careers/Add?Name=Analyst&LoginUserId={user}"))["ErrorMessage"]);
            var engineer = (await api.Get("/api/Careers/List")).DataOf().First(c => (string)c["Name"] == "Engineer");

            // Renaming Engineer to the existing Analyst is refused, so update also checks the name
            // against other rows.
            Assert.Equal("Careers Name already exists.", (string)(await api.Post($"/api/Careers/Update?CareerID={engineer["CareerID"]}&Name=Analyst&LoginUserId={user}"))["ErrorMessage"]);
            await api.Post($"/api/Careers/Update?CareerID={engineer["CareerID"]}&Name=Data%20Engineer&Location=Remote&Description=ETL&LoginUserId={user}");
            Assert.Equal("Remote", (string)(await api.Get($"/api/Careers/GetDataById?CareerID={engineer["CareerID"]}")).DataOf()["Location"]);

            var analyst = (await api.Get("/api/Careers/List")).DataOf().First(c => (string)c["Name"] == "Analyst");
            Assert.True((bool)(await api.Post($"/api/Careers/Delete?CareerID={analyst["CareerID"]}&LoginUserId={user}"))["IsSuccess"]);
            // After Analyst is deleted, only the renamed row is listed, so soft-deleted careers
            // are left out of List.
            Assert.Equal("Data Engineer", (string)(await api.Get("/api/Careers/List")).DataOf().Single()["Name"]);

            Assert.Equal("career not found.", (string)(await api.Get("/api/Careers/GetDataById?CareerID=999"))["ErrorMessage"]);
            Assert.Equal("Careers not found.", (string)(await api.Post($"/api/Careers/Update?CareerID=999&Name=X&LoginUserId={user}"))["ErrorMessage"]);
            Assert.Equal("Career not found.", (string)(await api.Post($"/api/Careers/Delete?CareerID=999&LoginUserId={user}"))["ErrorMessage"]);
        }

        [Fact]
        public async Task CountryListShipsTheValidCountries()
        {
            // The seeded country has IsValid false and must not appear. The exact count of 249
            // would also fail if that invalid row leaked into the list.
            api.Seed(new CountryList { CountryName = "Atlantis", IsValid = false });
            var countries = (await api.Get("/api/Careers/GetCountryDataList")).DataOf().Select(c => (string)c["CountryName"]).ToList();
            Assert.Equal(249, countries.Count);
            Assert.Contains("United States", countries);
            Assert.DoesNotContain("Atlantis", countries);
        }
    }
}
