/*
 * Drives the banner-image actions over HTTP against the class's own database, checking a cap of
 * three valid banners, unique titles on add and update, paged search and not-found replies. The
 * fixture is shared by the class. The constructor runs before each test and seeds a user whose id
 * is sent as LoginUserId.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class BannerImagesTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public BannerImagesTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        private Task<Newtonsoft.Json.Linq.JObject> Add(string title)
            => api.Post($"/api/BannerImages/Add?LoginUserId={user}", new { Title = title, Image = title + ".png", ModifiedBy = user });

        [Fact]
        public async Task AtMostThreeValidBannersAndTitlesUnique()
        {
            foreach (var title in new[] { "Solar", "Wind", "Hydro" })
                Assert.True((bool)(await Add(title))["IsSuccess"]);
            // The fourth valid banner is refused. The expected text has the shape of DataNotAdded
            // with the limit message in place of @Type.
            var fourth = await Add("Geothermal");
            Assert.False((bool)fourth["IsSuccess"]);
            Assert.Equal("You have reached the limit  could not be added.", (string)fourth["ErrorMessage"]);

            var wind = (await api.Get("/api/BannerImages/List")).DataOf().First(b => (string)b["Title"] == "Wind");
            // Deleting Wind frees a slot, so the title check rather than the cap refuses Solar
            // next, and Geothermal now fits.
            Assert.True((bool)(await api.Post($"/api/BannerImages/DeleteBannerImages?LoginUserID={user}&BannerImageID={wind["BannerImageID"]}"))["IsSuccess"]);
            Assert.Equal(" Title already exists.", (string)(await Add("Solar"))["ErrorMessage"]);
            Assert.True((bool)(await Add("Geothermal"))["IsSuccess"]);
            Assert.Equal(new[] { "Geothermal", "Hydro", "Solar" },
                (await api.Get("/api/BannerImages/List")).DataOf().Select(b => (string)b["Title"]).OrderBy(t => t));

            var hydro = (await api.Get("/api/BannerImages/List")).DataOf().First(b => (string)b["Title"] == "Hydro");
            hydro["Title"] = "Solar";
            Assert.Equal("Banner Image already exists.", (string)(await api.Post($"/api/BannerImages/Update?LoginUserId={user}", hydro))["ErrorMessage"]);
            hydro["Title"] = "Hydro power";
            Assert.Equal("Hydro power", (string)(await api.Post($"/api/BannerImages/Update?LoginUserId={user}", hydro)).DataOf()["Title"]);

            // The titles containing 'o', sorted ascending, are Geothermal, Hydro power and Solar.
            // Page 2 of size 2 holds only Solar, while the total still counts all three.
            var (rows, total) = await api.GetPage("/api/BannerImages/GetBannerImagesData?SearchText=o&PageNumber=2&PageSize=2&OrderBy=Title&OrderDir=asc");
            Assert.Equal(3, total);
            Assert.Equal("Solar", (string)rows.Single()["Title"]);
            Assert.Equal("Banner Image not found.", (string)(await api.Get("/api/BannerImages/GetDataById?Id=999"))["ErrorMessage"]);
            Assert.Equal("Banner Image not found.", (string)(await api.Post($"/api/BannerImages/DeleteBannerImages?LoginUserID={user}&BannerImageID=999"))["ErrorMessage"]);
        }
    }
}
