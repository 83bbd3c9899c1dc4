using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DataLayer;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using ModelLayer.DatabaseModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MRR_CMS_API.Tests
{
    // Hosts the real Program on a PostgreSQL database of its own (one per test class).
    public class ApiFactory : WebApplicationFactory<Program>
    {
        /// <summary>
        /// A fresh GUID per factory keeps test classes off each other's tables. DisposeAsync drops
        /// this database.
        /// </summary>
        private readonly string databaseName = "mrr_test_" + Guid.NewGuid().ToString("N");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Only the connection string changes: a PostgreSQL server on localhost:5432 that
            // accepts these credentials must be running.
            builder.UseSetting("ConnectionStrings:DefaultConnection",
                $"Host=localhost;Port=5432;Database={databaseName};Username=postgres;Password=postgres");
        }

        // The change log refers to the user who made a change, so edits need a user row.
        public long AddUser(string email = "admin@example.com")
            => Seed(new Registration { Name = "Admin", Email = email, Password = "unused", UserType = 1 }).RegistrationID;

        // Puts a row (with the rows it refers to) straight into the database, for what a test needs but does not test.
        public T Seed<T>(T row) where T : class
        {
            // The context lives only in this scope. After SaveChanges the returned row carries the
            // keys the database set, which AddUser relies on.
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<DatabaseContext>();
            context.Add(row);
            context.SaveChanges();
            return row;
        }

        // Calls an action that answers with a ResponseModel.
        // A body that is HttpContent (a form, say) is sent as it is; any other body as JSON.
        public async Task<JObject> Send(HttpMethod method, string url, object body = null)
        {
            var request = new HttpRequestMessage(method, url);
            if (body != null)
                request.Content = body as HttpContent ?? new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await CreateClient().SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            // A non-success status fails the test with the body as its message, so callers only
            // ever get 2xx answers.
            Assert.True(response.IsSuccessStatusCode, text);
            return JObject.Parse(text);
        }

        public Task<JObject> Get(string url) => Send(HttpMethod.Get, url);
        public Task<JObject> Post(string url, object body = null) => Send(HttpMethod.Post, url, body);

        // Calls a paged action: its Data as rows and its TotalCount.
        public async Task<(JArray Rows, int TotalCount)> GetPage(string url)
        {
            var result = await Get(url);
            // Data holds the rows as a JSON string, hence the second parse.
            return (JArray.Parse((string)result["data"]), (int)result["totalCount"]);
        }

        public override async ValueTask DisposeAsync()
        {
            // The database is dropped before the host is disposed, while its services can still be
            // resolved.
            using (var scope = Services.CreateScope())
                await scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database.EnsureDeletedAsync();
            await base.DisposeAsync();
        }
    }

    public static class ResponseExtensions
    {
        // The ResponseModel's Data, itself JSON.
        public static JToken DataOf(this JObject response) => JToken.Parse((string)response["Data"]);
    }
}
