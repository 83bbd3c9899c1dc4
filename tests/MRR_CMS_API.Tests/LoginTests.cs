/*
 * Exercises user management and login: adding users through an admin account, logging in, changing
 * passwords, keeping emails unique, paged search, and soft delete. xUnit builds a new class
 * instance for each test, so the constructor adds a fresh admin each time, and its id is sent as
 * LoginUserId on management calls. Login and ChangePassword send their secrets in a form-encoded
 * body through PostForm, and the tests check that the same values sent as query parameters are
 * refused. UserByEmail finds a user's RegistrationID by scanning one page of up to 100 users.
 */
using System.Linq;
using System.Threading.Tasks;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json.Linq;

namespace MRR_CMS_API.Tests
{
    public class LoginTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long admin;
        public LoginTests(ApiFactory api)
        {
            this.api = api;
            admin = api.AddUser();
        }

        /// <summary>
        /// Users are type 2 unless a test asks for another type.
        /// </summary>
        private Task<JObject> Add(string name, string email, string password, int userType = 2)
            => api.Post($"/api/Login/AddUser?LoginUserId={admin}", new { Name = name, Email = email, Password = password, UserType = userType });

        // Passwords travel in a form body, not in the URL.
        private Task<JObject> PostForm(string url, params (string Name, string Value)[] fields)
            => api.Post(url, new System.Net.Http.FormUrlEncodedContent(fields.ToDictionary(f => f.Name, f => f.Value)));

        private Task<JObject> Login(string email, string password)
            => PostForm("/api/Login/Login", ("EmailId", email), ("Password", password));

        private Task<JObject> ChangePassword(long id, string oldPassword, string newPassword)
            => PostForm($"/api/Login/ChangePassword?RegistrationID={id}", ("OldPassword", oldPassword), ("NewPassword", newPassword));

        /// <summary>
        /// Reads only the first 100 users, so the fixture must stay under that many users or the
        /// row may fall on a later page and Single will throw.
        /// </summary>
        private async Task<JObject> UserByEmail(string email)
            => (JObject)(await api.GetPage($"/api/Login/GetUserManagementData?SearchText=&PageNumber=1&PageSize=100")).Rows.Single(u => (string)u["Email"] == email);

        [Fact]
        public async Task LoginLetsUserTypesOneToFourInWithTheirPassword()
        {
            // All five user types, 1 to 5, can be added with the same password.
            for (var type = 1; type <= 5; type++)
                Assert.True((bool)(await Add($"Type {type}", $"type{type}@example.com", "S3cret#pw", type))["IsSuccess"]);

            var stored = new System.Collections.Generic.List<string>();
            // Only types 1 to 4 are expected to log in; type 5 is checked among the refusals
            // below.
            for (var type = 1; type <= 4; type++)
            {
                var ok = await Login($"type{type}@example.com", "S3cret#pw");
                Assert.True((bool)ok["IsSuccess"]);
                Assert.Equal("Logged in successfully.", (string)ok["SuccessMessage"]);
                Assert.Equal(type, (int)ok.DataOf()["UserType"]);
                // The login response returns the stored password value, which the checks below
                // compare across users.
                stored.Add((string)ok.DataOf()["Password"]);
            }
            // Salted: the same password is stored differently for each user.
            Assert.Equal(4, stored.Distinct().Count());
            // Four distinct stored values, none equal to the plain password.
            Assert.DoesNotContain("S3cret#pw", stored);

            // %23 decodes to '#', so this query carries the correct password, yet the login is
            // refused because the credentials are not in a form body.
            var inUrl = await api.Post("/api/Login/Login?EmailId=type1@example.com&Password=S3cret%23pw");
            // The four refusals are: credentials in the URL, user type 5, a password differing
            // only in case, and an unknown email; all give the same message.
            foreach (var refused in new[] { inUrl, await Login("type5@example.com", "S3cret#pw"), await Login("type2@example.com", "s3cret#pw"), await Login("nobody@example.com", "S3cret#pw") })
            {
                Assert.False((bool)refused["IsSuccess"]);
                Assert.Equal("Email id or password is wrong.", (string)refused["ErrorMessage"]);
            }
        }

        [Fact]
        public async Task ChangePasswordNeedsTheOldOne()
        {
            await Add("Changer", "changer@example.com", "old-pass");
            var id = (long)(await UserByEmail("changer@example.com"))["RegistrationID"];

            var wrong = await ChangePassword(id, "not-it", "new-pass");
            Assert.False((bool)wrong["IsSuccess"]);
            Assert.Equal("Old password does not match.", (string)wrong["ErrorMessage"]);
            // The correct old password sent in the query string is ignored, so the change fails as
            // if it were wrong.
            Assert.Equal("Old password does not match.", (string)(await api.Post($"/api/Login/ChangePassword?OldPassword=old-pass&NewPassword=new-pass&RegistrationID={id}"))["ErrorMessage"]);
            // Failed attempts leave the old password working.
            Assert.True((bool)(await Login("changer@example.com", "old-pass"))["IsSuccess"]);

            var changed = await ChangePassword(id, "old-pass", "new-pass");
            Assert.Equal("Password changed successfully.", (string)changed["SuccessMessage"]);
            Assert.True((bool)(await Login("changer@example.com", "new-pass"))["IsSuccess"]);
            // After the change, only the new password logs in.
            Assert.False((bool)(await Login("changer@example.com", "old-pass"))["IsSuccess"]);
        }

        [Fact]
        public async Task AddGetAndUpdateRefuseAnEmailInUse()
        {
            Assert.Equal("User added successfully.", (string)(await Add("Edit Me", "edit@example.com", "pw1"))["SuccessMessage"]);
            await Add("Other", "other@example.com", "pw");
            // The email check ignores case: the upper-case copy of an existing address is refused.
            Assert.Equal("User already exists.", (string)(await Add("Copy", "EDIT@example.com", "pw"))["ErrorMessage"]);

            var id = (long)(await UserByEmail("edit@example.com"))["RegistrationID"];
            // Cast to JObject so fields can be edited and the whole object posted back to
            // UpdateUser.
            var user = (JObject)(await api.Get($"/api/Login/GetUserById?RegistrationId={id}")).DataOf();
            Assert.Equal("Edit Me", (string)user["Name"]);

            user["Name"] = "Edited";
            // The plain new password goes in the update body; the login below proves it took
            // effect.
            user["Password"] = "pw2";
            Assert.Equal("User updated successfully.", (string)(await api.Post($"/api/Login/UpdateUser?LoginUserId={admin}", user))["SuccessMessage"]);
            Assert.Equal("Edited", (string)(await api.Get($"/api/Login/GetUserById?RegistrationId={id}")).DataOf()["Name"]);
            Assert.True((bool)(await Login("edit@example.com", "pw2"))["IsSuccess"]);

            user["Email"] = "other@example.com";
            // Moving the user onto another user's email is refused with the same message used by
            // Add.
            Assert.Equal("User already exists.", (string)(await api.Post($"/api/Login/UpdateUser?LoginUserId={admin}", user))["ErrorMessage"]);
            Assert.Equal("User not found.", (string)(await api.Get("/api/Login/GetUserById?RegistrationId=9999"))["ErrorMessage"]);
        }

        [Fact]
        public async Task ListPageSearchAndDelete()
        {
            await Add("Zed Listed", "zed@example.com", "pw", 3);
            await Add("Zoe Listed", "zoe@example.com", "pw", 4);
            await Add("Zak Listed", "zak@example.com", "pw", 1);

            // The three "Listed" users sorted by name ascending are Zak, Zed, Zoe; page 2 of size
            // 2 holds only the third, Zoe. The lower-case search text still matches.
            var (rows, total) = await api.GetPage("/api/Login/GetUserManagementData?SearchText=listed&PageNumber=2&PageSize=2&OrderBy=Name&OrderDir=asc");
            Assert.Equal(3, total);
            Assert.Equal("Zoe Listed", (string)rows.Single()["Name"]);

            var list = (await api.Get("/api/Login/GetAllUserList")).DataOf();
            Assert.Contains(list, u => (string)u["Email"] == "zed@example.com");
            // The full user list leaves out type 1 users, such as Zak.
            Assert.DoesNotContain(list, u => (int)u["UserType"] == 1);

            // Zed has edited a FAQ (so is named in the change log) and added a report: the delete is soft and keeps both.
            var id = (long)(await UserByEmail("zed@example.com"))["RegistrationID"];
            // Adding and then updating a FAQ as this user puts the user's id in the change log for
            // the Faqs table.
            var faq = (await api.Post($"/api/Faqs/Add?LoginUserId={id}", new { PlaceholderFaqHeading = "Old", PlaceholderFaqContent = "c" })).DataOf();
            faq["PlaceholderFaqHeading"] = "New";
            await api.Post($"/api/Faqs/Update?LoginUserId={id}", faq);
            // Seed writes the report straight to the database, created by this user, with new
            // empty related rows.
            var report = api.Seed(new MRRReports { Title = "Zed Report", CreatedBy = id, Category = new Category(), Language = new Language(), MRRCluster = new MRRCluster() });
            Assert.Equal("User deleted successfully.", (string)(await api.Post($"/api/Login/Delete?UserId={id}&LoginUserId={admin}"))["SuccessMessage"]);
            Assert.DoesNotContain((await api.Get("/api/Login/GetAllUserList")).DataOf(), u => (long)u["RegistrationID"] == id);
            // The search total drops from 3 to 2.
            Assert.Equal(2, (await api.GetPage("/api/Login/GetUserManagementData?SearchText=listed&PageNumber=1&PageSize=10")).TotalCount);
            // A deleted user counts as not found, so a second delete fails.
            Assert.Equal("User not found.", (string)(await api.Post($"/api/Login/Delete?UserId={id}&LoginUserId={admin}"))["ErrorMessage"]);
            Assert.False((bool)(await Login("zed@example.com", "pw"))["IsSuccess"]);
            // The change-log row and the seeded report both survive the delete.
            Assert.Equal(id, (long)(await api.GetPage("/api/ChangesLogs/GetChangesLogsData?PageNumber=1&PageSize=10&TableName=Faqs")).Rows.Single()["UserId"]);
            Assert.Equal("Zed Report", (string)(await api.Get($"/api/MRRReports/GetDataById?id={report.ReportId}")).DataOf()["Title"]);
        }
    }
}
