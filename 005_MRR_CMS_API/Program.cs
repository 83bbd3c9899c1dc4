using System;
using BusinessLayer;
using BusinessLayer.CapexCalculate;
using BusinessLayer.ChangesLogs;
using BusinessLayer.ContacrUs;
using BusinessLayer.Faqs;
using BusinessLayer.Placeholders;
using BusinessLayer.PurchaseReport;
using BusinessLayer.RequestSample;
using DataLayer;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using UtilityLayer.Email;

// The code writes DateTime.Now as well as DateTime.UtcNow into timestamp columns.
AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllers().AddNewtonsoftJson();
TranslationService.ServiceUrl = builder.Configuration["Translation:Url"];
builder.Services.AddDbContext<DatabaseContext>((provider, options) =>
    options.UseNpgsql(provider.GetRequiredService<IConfiguration>().GetConnectionString("DefaultConnection")));

builder.Services.AddScoped<IPlaceholder, PlaceholderService>();
builder.Services.AddScoped<IFaqs, FaqsService>();
builder.Services.AddScoped<IChangesLogs, ChangesLogsService>();
builder.Services.Configure<SmtpOptions>(builder.Configuration.GetSection("SmtpOptions"));
builder.Services.AddScoped<IEmailService, EmailService>();
builder.Services.AddScoped<IRequestSemple, RequestSempleServies>();
builder.Services.AddScoped<IContactUs, ContactUsService>();
builder.Services.AddScoped<IPurchase, PurchaseService>();
builder.Services.AddScoped<ICapexCalculate, CapexCalculateService>();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database.EnsureCreated();
}

app.MapControllers();
app.Run();

public partial class Program { }
