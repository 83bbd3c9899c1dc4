using System;
using BusinessLayer;
using BusinessLayer.ChangesLogs;
using BusinessLayer.Faqs;
using BusinessLayer.MRRReports;
using BusinessLayer.Placeholders;
using DataLayer;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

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
builder.Services.AddScoped<IMRRReports, MRRReportService>();

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    scope.ServiceProvider.GetRequiredService<DatabaseContext>().Database.EnsureCreated();
}

app.MapControllers();
app.Run();

public partial class Program { }
