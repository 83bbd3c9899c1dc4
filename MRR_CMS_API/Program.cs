/*
 * Builds and starts the web host. It registers MVC with Newtonsoft JSON, a PostgreSQL
 * DatabaseContext, one scoped implementation per business interface, and SMTP and file-upload
 * options. It then creates the database if absent and runs two embedded SQL scripts before serving
 * requests. All registration must happen before Build, and the startup scope finishes before Run,
 * so the scripts have completed before the first request arrives.
 */
using System;
using System.IO;
using BusinessLayer;
using BusinessLayer.AddOnCategories;
using BusinessLayer.AddOnSubCategories;
using BusinessLayer.Categories;
using BusinessLayer.ChangesLogs;
using BusinessLayer.Clients;
using BusinessLayer.CapexCalculate;
using BusinessLayer.ContacrUs;
using BusinessLayer.Faqs;
using BusinessLayer.Login;
using BusinessLayer.MasterData;
using BusinessLayer.MRRCluster;
using BusinessLayer.MRRLicense;
using BusinessLayer.Services;
using BusinessLayer.SiteMap;
using BusinessLayer.StaticSEOPage;
using BusinessLayer.Redirection;
using BusinessLayer.Miscellaneous;
using BusinessLayer.ExcelLog;
using BusinessLayer.UnsubscribeEmail;
using BusinessLayer.BannerImages;
using BusinessLayer.Careers;
using BusinessLayer.MRRReports;
using BusinessLayer.Placeholders;
using BusinessLayer.PressRelease;
using BusinessLayer.PurchaseReport;
using BusinessLayer.RequestSample;
using BusinessLayer.Article;
using BusinessLayer.Blogs;
using BusinessLayer.CaseStudy;
using BusinessLayer.Events;
using BusinessLayer.Insights;
using BusinessLayer.News;
using BusinessLayer.TallazoNews;
using BusinessLayer.Testimonial;
using DataLayer;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using UtilityLayer.EncryptDecrypt;
using UtilityLayer.Email;
using UtilityLayer.FileUpload;

// The code writes DateTime.Now as well as DateTime.UtcNow into timestamp columns.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

// The web root is wwwroot, so UseStaticFiles serves from there, including the /uploads/... paths
// that UploadToLocalServer returns.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, WebRootPath = "wwwroot" });

// Newtonsoft handles both the [FromBody] models and the anonymous Data/TotalCount objects the
// controllers return.
builder.Services.AddControllers().AddNewtonsoftJson();
// A static setting assigned once before Build; if Translation:Url is absent from configuration it
// is null.
TranslationService.ServiceUrl = builder.Configuration["Translation:Url"];
// AddDbContext registers the context as scoped, so all scoped services in one request share a
// single DatabaseContext. This options callback reads the connection string each time a context is
// created.
builder.Services.AddDbContext<DatabaseContext>((provider, options) =>
    options.UseNpgsql(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")));

// Every business service is scoped, with one instance per request resolved into controller
// constructors. An interface a controller needs but that is missing here fails when that
// controller is activated, not at startup.
builder.Services.AddScoped<IPlaceholder, PlaceholderService>();
builder.Services.AddScoped<IFaqs, FaqsService>();
builder.Services.AddScoped<IChangesLogs, ChangesLogsService>();
builder.Services.AddScoped<ILogin, LoginService>();
builder.Services.AddScoped<IEncrypDecrypt, EncrypDecrypt>();
builder.Services.AddScoped<IMasterData, MasterData>();
builder.Services.AddScoped<ICategories, CategoriesService>();
builder.Services.AddScoped<IClients, ClientsService>();
builder.Services.AddScoped<IAddOnCategories, AddOnCategoriesService>();
builder.Services.AddScoped<IAddOnSubCategories, AddOnSubCategoriesService>();
builder.Services.AddScoped<IMRRLicense, MRRLicenseServices>();
builder.Services.AddScoped<IMRRCluster, MRRClusterServices>();
builder.Services.AddScoped<IServices, ServicesService>();
builder.Services.AddScoped<ISiteMap, SiteMapService>();
builder.Services.AddScoped<IStaticSEOPage, StaticSEOPageService>();
builder.Services.AddScoped<IRedirection, RedirectionService>();
builder.Services.AddScoped<IMiscellaneous, MiscellaneousServices>();
builder.Services.AddScoped<IExcelLog, ExcelLogService>();
builder.Services.AddScoped<IUnsubscribe, UnsubscribeService>();
builder.Services.AddScoped<IBannerImages, BannerImagesService>();
builder.Services.AddScoped<ICareers, CareerService>();
builder.Services.AddScoped<IPressRelease, PressReleaseServices>();
// Binds the SmtpOptions configuration section so it can be injected as IOptions<SmtpOptions>.
builder.Services.Configure<SmtpOptions>(builder.Configuration.GetSection("SmtpOptions"));
builder.Services.AddScoped<IEmailService, EmailService>();
builder.Services.AddScoped<IRequestSemple, RequestSempleServies>();
builder.Services.AddScoped<IContactUs, ContactUsService>();
builder.Services.AddScoped<IPurchase, PurchaseService>();
builder.Services.AddScoped<ICapexCalculate, CapexCalculateService>();
builder.Services.AddScoped<IBlogs, BlogsService>();
builder.Services.AddScoped<INews, NewsService>();
builder.Services.AddScoped<IArticle, ArticleService>();
builder.Services.AddScoped<ITallazoNews, TallazoNewsService>();
builder.Services.AddScoped<ICaseStudy, CaseStudyService>();
builder.Services.AddScoped<IEvents, EventsService>();
builder.Services.AddScoped<ITestimonial, TestimonialService>();
builder.Services.AddScoped<IInsights, InsightsService>();
builder.Services.AddScoped<IMRRReports, MRRReportService>();
builder.Services.AddScoped<IFileUpload, FileUploadService>();
// Supplies ServiceURL and BucketName, from which UploadToAWS builds every returned upload URL;
// keys missing from the section stay null and interpolate as empty text.
builder.Services.Configure<FileUploadOptions>(builder.Configuration.GetSection("FileUpload"));
// Registered as its own concrete type, so it is injected as UnitOfWork rather than through an
// interface.
builder.Services.AddScoped<UnitOfWork>();

var app = builder.Build();

// A scope is created because DatabaseContext is scoped and should be resolved from a scope, not
// the root provider; disposing the scope releases the context.
using (var scope = app.Services.CreateScope())
{
    var database = scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database;
    // Creates the database and every table from the model only when the database does not exist;
    // on an existing database it changes nothing and applies no migrations.
    database.EnsureCreated();
    // Both scripts run on every start, in this order and after EnsureCreated so the tables exist.
    // Each must succeed when run again on a database that is already set up, because a failing
    // ExecuteSqlRaw throws and stops startup.
    foreach (var name in new[] { "MRR_RuleGetMRRReportsList", "CountryList" })
    {
        // Resource names follow the DataLayer namespace and folder, for example
        // DataLayer.Sql.CountryList.sql. If the file isn't embedded, GetManifestResourceStream
        // returns null and the StreamReader constructor throws.
        using var sql = new StreamReader(typeof(DatabaseContext).Assembly.GetManifestResourceStream($"DataLayer.Sql.{name}.sql"));
        database.ExecuteSqlRaw(sql.ReadToEnd());
    }
}

// Serves existing files under wwwroot for requests that match no controller route.
app.UseStaticFiles();
app.MapControllers();
// Blocks until the host shuts down.
app.Run();

public partial class Program { }
