/*
 * Exercises the Miscellaneous settings row and the media library through the shared ApiFactory.
 * UpdateMisc adds a row when the posted body carries no existing row, and updates when the body is
 * the row returned by that add; the row is then read back through three endpoints. The media test
 * adds three images, deletes one, and checks paging, ordering and the recorded creator.
 */
using System.Linq;
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class MiscellaneousTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public MiscellaneousTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task SettingsRowIsAddedThenUpdated()
        {
            // While no settings row exists, the list reports not found rather than an empty
            // result.
            Assert.Equal("Miscellaneous not found.", (string)(await api.Get("/api/Miscellaneous/List"))["ErrorMessage"]);
            var added = await api.Post($"/api/Miscellaneous/UpdateMisc?LoginUserId={user}", new { RobotFile = "robots.txt", ModifiedBy = user });
            Assert.Equal("Miscellaneous added successfully.", (string)added["SuccessMessage"]);
            // The returned row carries its MiscId, so posting it back after editing RobotFile
            // takes the update path.
            var row = added.DataOf();
            row["RobotFile"] = "robots-v2.txt";
            Assert.Equal("Miscellaneous updated successfully.", (string)(await api.Post($"/api/Miscellaneous/UpdateMisc?LoginUserId={user}", row))["SuccessMessage"]);

            Assert.Equal("robots-v2.txt", (string)(await api.Get("/api/Miscellaneous/MiscellaneousData")).DataOf()["RobotFile"]);
            // Still a single row: the second post updated rather than inserted.
            Assert.Single((await api.Get("/api/Miscellaneous/List")).DataOf());
            Assert.Equal("robots-v2.txt", (string)(await api.Get($"/api/Miscellaneous/GetDataById?MiscId={row["MiscId"]}")).DataOf()["RobotFile"]);
            Assert.False((bool)(await api.Get("/api/Miscellaneous/GetDataById?MiscId=999"))["IsSuccess"]);
        }

        [Fact]
        public async Task MediaLibraryAddsPagesAndSoftDeletes()
        {
            var ids = new long[3];
            for (var i = 0; i < 3; i++)
                ids[i] = (long)(await api.Post($"/api/Miscellaneous/AddImage?LoginUserId={user}", new { Image = $"img{i}.png" })).DataOf()["ImageID"];
            // IsValid in the reply data is expected to be false; the paging below still counts
            // only the two remaining images.
            Assert.False((bool)(await api.Post($"/api/Miscellaneous/Delete?ImageId={ids[1]}&LoginUserId={user}")).DataOf()["IsValid"]);

            // Ordered by ImageID descending with page size 1, the one row is the newest image,
            // img2.png, and the total is 2 of the 3 added.
            var (rows, total) = await api.GetPage("/api/Miscellaneous/GetImageData?PageNumber=1&PageSize=1&OrderBy=ImageID&OrderDir=desc");
            Assert.Equal(2, total);
            Assert.Equal("img2.png", (string)rows.Single()["Image"]);
            // CreatedBy records the LoginUserId sent with AddImage.
            Assert.Equal((long)user, (long)rows.Single()["CreatedBy"]);
            Assert.Equal("Image not found.", (string)(await api.Post($"/api/Miscellaneous/Delete?ImageId=999&LoginUserId={user}"))["ErrorMessage"]);
        }
    }
}
