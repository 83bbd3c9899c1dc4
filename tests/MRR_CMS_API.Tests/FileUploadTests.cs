/*
 * Uploads a fixed byte array through three upload actions and checks where each file lands. A
 * service image goes to the S3 bucket under services: its URL is stored on the row, serves back
 * the same bytes, and stops resolving after IFileUpload deletes it. A category upload stores its
 * URL in the named field or answers a refusal. A banner image is stored under the API's own
 * uploads path and served by the API client.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using UtilityLayer.FileUpload;

namespace MRR_CMS_API.Tests
{
    // The S3 uploads need the s3rver stand-in (port 4569, bucket mrr-cms), as .ci/run starts it.
    public class FileUploadTests : IClassFixture<ApiFactory>
    {
        /// <summary>
        /// Fixed bytes posted in every upload; each download is compared with them byte for byte.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3, 4 };
        private readonly ApiFactory api;
        private readonly long user;
        public FileUploadTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        // Posts Png as the form's file to an upload action; answers the stored file's URL.
        private async Task<string> Upload(string url)
        {
            var file = new ByteArrayContent(Png);
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
            // The part is named file, with the upper-case name Banner.PNG. The asserted URLs end
            // in a 32-hex-digit name and a lower-case .png, so the stored name is generated and
            // the extension is lowered.
            var response = await api.CreateClient().PostAsync(url, new MultipartFormDataContent { { file, "file", "Banner.PNG" } });
            var text = await response.Content.ReadAsStringAsync();
            // The body is passed as the assert message, so a failed upload shows what came back.
            Assert.True(response.IsSuccessStatusCode, text);
            // The body is returned raw: a URL on success, or JSON with ErrorMessage when the
            // action refuses.
            return text;
        }

        [Fact]
        public async Task ServiceImageGoesToS3AndDeleteRemovesIt()
        {
            var id = (long)(await api.Post($"/api/Services/AddService?LoginUserID={user}", new { Title = "Consulting", ModifiedBy = user })).DataOf()["ServiceId"];
            var url = await Upload($"/api/Services/MapFileUrl?ServiceId={id}");
            Assert.Matches("/mrr-cms/services/[0-9a-f]{32}\\.png$", url);
            Assert.Equal(url, (string)(await api.Get($"/api/Services/GetServiceById?ServiceId={id}")).DataOf()["BannerImage"]);
            // A plain HttpClient fetches the URL directly, outside the API.
            using var s3 = new HttpClient();
            Assert.Equal(Png, await s3.GetByteArrayAsync(url));

            using (var scope = api.Services.CreateScope())
                scope.ServiceProvider.GetRequiredService<IFileUpload>().DeleteFileAsync(url.Substring(url.LastIndexOf('/') + 1), "services");
            Assert.Equal(HttpStatusCode.NotFound, (await s3.GetAsync(url)).StatusCode);
        }

        [Fact]
        public async Task CategoryUploadAnswersTheUrlOrTheRefusal()
        {
            var id = (long)(await api.Post($"/api/Categories/AddCategory?LoginUserID={user}", new { CategoryName = "Solar", Url = "solar" })).DataOf()["CategoryId"];
            var url = await Upload($"/api/Categories/MapCategoryFileUrl?CategoryId={id}&fieldName=CategoryIcon");
            Assert.Equal(url, (string)(await api.Get($"/api/Categories/GetCategoryById?CategoryId={id}")).DataOf()["CategoryIcon"]);
            // An unknown CategoryId still gets a success status from Upload, and the refusal comes
            // back as JSON with ErrorMessage.
            var refused = JObject.Parse(await Upload("/api/Categories/MapCategoryFileUrl?CategoryId=999&fieldName=CategoryIcon"));
            Assert.Equal("Category not found.", (string)refused["ErrorMessage"]);
        }

        [Fact]
        public async Task BannerImageIsStoredAndServedByTheApi()
        {
            var id = (long)(await api.Post($"/api/BannerImages/Add?LoginUserId={user}", new { Title = "Solar", Image = "old.png", ModifiedBy = user })).DataOf()["BannerImageID"];
            var url = await Upload($"/api/BannerImages/MapFileUrl?BannerImageID={id}");
            // Banner images get a relative path under /uploads/bannerimages, so the API client
            // itself serves the bytes.
            Assert.Matches("^/uploads/bannerimages/[0-9a-f]{32}\\.png$", url);
            Assert.Equal(url, (string)(await api.Get($"/api/BannerImages/GetDataById?Id={id}")).DataOf()["Image"]);
            Assert.Equal(Png, await api.CreateClient().GetByteArrayAsync(url));
        }
    }
}
