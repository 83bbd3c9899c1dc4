/*
 * Records an audit trail for the entity sets it exposes. Both save overrides collect the tracked
 * entries first, then turn each Modified entity into a ChangeLog row and add that row to this same
 * context. Key values and the ModifiedBy user id are read by reflection, and the IsValid flag
 * decides whether the change is logged as "Deleted" or as "Modified" with per-property
 * ChangeLogDetails rows. Because the log rows are added before the base save runs, one save call
 * writes both the data changes and their audit rows.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using ModelLayer;
using ModelLayer.DatabaseModels;

namespace DataLayer
{
    public partial class DatabaseContext : DbContext
    {
        /// <summary>
        /// The caller's options choose the provider and connection; the audit code below adds
        /// nothing to configuration.
        /// </summary>
        public DatabaseContext(DbContextOptions<DatabaseContext> options) : base(options) { }
        public DbSet<Registration> Registrations { get; set; }
        public DbSet<AddOnCategories> AddOnCategories { get; set; }
        public DbSet<AddOnSubCategories> AddOnSubCategories { get; set; }
        public DbSet<License> License { get; set; }
        public DbSet<MRRCluster> MRRCluster { get; set; }
        public DbSet<MRRClusterLicenseMapping> MRRClusterLicenseMapping { get; set; }
        public DbSet<Services> Services { get; set; }
        public DbSet<PressRelease> PressReleases { get; set; }
        public DbSet<PressReleaseCategoryMapping> PressReleaseCategoryMapping { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<MRRReports> MRRReports { get; set; }
        public DbSet<Faqs> Faqs { get; set; }
        public DbSet<ExcelLog> ExcelLog { get; set; }
        public DbSet<ExcelDetailLog> ExcelDetailLog { get; set; }
        public DbSet<Blogs> Blogs { get; set; }
        public DbSet<Insights> Insights { get; set; }
        public DbSet<News> News { get; set; }
        public DbSet<Testimonial> Testimonial { get; set; }
        public DbSet<Career> Careers { get; set; }
        public DbSet<CaseStudy> CaseStudy { get; set; }
        public DbSet<Article> Article { get; set; }
        public DbSet<TallazoNews> TallazoNews { get; set; }
        public DbSet<Clients> Clients { get; set; }
        public DbSet<Miscellaneous> Miscellaneous { get; set; }
        public DbSet<Redirection> Redirection { get; set; }
        public DbSet<SiteMap> SiteMap { get; set; }
        public DbSet<BannerImages> BannerImages { get; set; }
        public DbSet<Events> Events { get; set; }
        public DbSet<Images> Images { get; set; }
        public DbSet<StaticSEO> StaticSEO { get; set; }
        public DbSet<CategoryClientMappings> CategoryClientMappings { get; set; }
        public DbSet<URLMapping> URLMapping { get; set; }
        public DbSet<MRRBillingInformations> MRRBillingInformations { get; set; }
        public DbSet<RequestSample> RequestSample { get; set; }
        public DbSet<Language> Languages { get; set; }
        public DbSet<ResearchDataType> ResearchDataTypes { get; set; }
        public DbSet<SegmentDataType> SegmentDataTypes { get; set; }
        public DbSet<ReportResearchDataTypeMapping> ReportResearchDataTypeMapping { get; set; }
        public DbSet<ContactUs> ContactUs { get; set; }
        public DbSet<CountryList> CountryLists { get; set; }
        public DbSet<BecomePublisher> BecomePublisher { get; set; }
        public DbSet<MRRGraphs> MRRGraphs { get; set; }
        public DbSet<Placeholders> Placeholders { get; set; }
        public DbSet<ReportPlaceholderLogs> ReportPlaceholderLogs { get; set; }
        public DbSet<LicenseNew> LicenseNew { get; set; }
        public DbSet<ChangeLog> ChangeLog { get; set; }
        public DbSet<ReportSegmentationDataMapping> NewReportSegmentationDataMapping { get; set; }
        public DbSet<ChangeLogDetails> ChangeLogDetails { get; set; }
        public DbSet<Unsubscribe> Unsubscribe { get; set; }
        public DbSet<CapexCalculate> CapexCalculate { get; set; }
        public DbSet<RequestCustomization> RequestCustomization { get; set; }


        public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken = default)
        {
            // Entries are copied with ToList before any logging. Logging adds new ChangeLog
            // entities to the tracker, and those are Added entries that must not be enumerated
            // here while the tracker changes.
            var addedEntries = ChangeTracker.Entries()
               .Where(e => e.State == EntityState.Added)
               .ToList();
            var modifiedEntries = ChangeTracker.Entries()
                .Where(e => e.State == EntityState.Modified)
                .ToList();
            foreach (var addedEntry in addedEntries)
            {
                LogAddedEntry(addedEntry.Entity);
            }
            foreach (var modifiedEntry in modifiedEntries)
            {
                var entity = modifiedEntry.Entity;
                string key = "";
                long primarykeyValue = 0;
                // Takes the first primary key property with a positive value, so with a composite
                // key the first positive part is used. Key values must convert to Int64; for
                // example, Id = 42 gives primarykeyValue 42 and stops the loop.
                foreach (var property in modifiedEntry.OriginalValues.Properties)
                {
                    if (property.IsPrimaryKey())
                    {
                        key = property.Name;
                        primarykeyValue = key != "" ? Convert.ToInt64(modifiedEntry.CurrentValues[key]) : 0;
                        if (primarykeyValue > 0)
                            break;
                    }
                }
                // Stays 0 when the entity has no ModifiedBy property, and the log methods later
                // store 0 as a null UserId.
                long UserId = 0;
                if (entity.GetType().GetProperty("ModifiedBy") != null)
                {
                    // The reflected value is unboxed straight to long, so ModifiedBy must hold a
                    // long at this point.
                    UserId = (long)entity.GetType().GetProperty("ModifiedBy")?.GetValue(entity, null);
                }
                // An entity whose IsValid is false counts as a deletion. An entity without an
                // IsValid property also lands here, because the null-conditional yields null and
                // Convert.ToBoolean(null) returns false.
                if (!Convert.ToBoolean(entity.GetType().GetProperty("IsValid")?.GetValue(entity, null)))
                {
                    LogDeletedEntry(entity.GetType().Name, primarykeyValue, UserId);
                }
                else
                {
                    await LogModifiedEntry(entity.GetType().Name, modifiedEntry, primarykeyValue, UserId);
                }
            }
            // Runs after all log rows are added, so the base save persists them together with the
            // tracked changes.
            return await base.SaveChangesAsync(cancellationToken);
        }

        public override int SaveChanges()
        {
            var addedEntries = ChangeTracker.Entries()
               .Where(e => e.State == EntityState.Added)
               .ToList();

            var modifiedEntries = ChangeTracker.Entries()
                .Where(e => e.State == EntityState.Modified)
                .ToList();

            foreach (var addedEntry in addedEntries)
            {
                LogAddedEntry(addedEntry.Entity);
            }
            foreach (var modifiedEntry in modifiedEntries)
            {
                var entity = modifiedEntry.Entity;
                string key = "";
                long primarykeyValue = 0;
                foreach (var property in modifiedEntry.OriginalValues.Properties)
                {
                    if (property.IsPrimaryKey())
                    {
                        key = property.Name;
                        primarykeyValue = key != "" ? Convert.ToInt64(modifiedEntry.CurrentValues[key]) : 0;
                        if (primarykeyValue > 0)
                            break;
                    }
                }
                long UserId = 0;
                if (entity.GetType().GetProperty("ModifiedBy") != null)
                {
                    UserId = (long)entity.GetType().GetProperty("ModifiedBy")?.GetValue(entity, null);
                }
                if (!Convert.ToBoolean(entity.GetType().GetProperty("IsValid")?.GetValue(entity, null)))
                {
                    LogDeletedEntry(entity.GetType().Name, primarykeyValue, UserId);
                }
                else
                {
                    // LogModifiedEntry contains no await, so its task has already finished when it
                    // returns. Wait then blocks only briefly, and any exception from the logging
                    // is rethrown wrapped in an AggregateException.
                    var logTask = LogModifiedEntry(entity.GetType().Name, modifiedEntry, primarykeyValue, UserId);
                    Task.Run(async () =>
                    {
                        await logTask;
                    }).Wait();
                }
            }
            // Same ordering as the async path: audit rows are added first so this one call writes
            // them.
            return base.SaveChanges();
        }

        private void LogAddedEntry(object entity)
        {
        }

        /// <summary>
        /// Builds one "Modified" ChangeLog header and one detail row per changed property, and adds
        /// them to the context without saving. The name argument is the entity's CLR type name,
        /// which can differ from the DbSet property name.
        /// </summary>
        private async Task LogModifiedEntry(string name, Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry modifiedEntry, object recordId, long UserId)
        {
            try
            {
                // Maps an entity type name to the property whose current value becomes the log's
                // readable Title. For example, a Faqs change takes its Title from FaqHeading, and
                // a Blogs change takes it from BlogTitle.
                var tuplesToCheck = new List<(string, string)>();
                tuplesToCheck.Add(("AddOnSubCategories", "Title"));
                tuplesToCheck.Add(("Article", "Title"));
                tuplesToCheck.Add(("BannerImages", "Title"));
                tuplesToCheck.Add(("CaseStudy", "Title"));
                tuplesToCheck.Add(("Events", "Title"));
                tuplesToCheck.Add(("TallazoNews", "Title"));
                tuplesToCheck.Add(("License", "Title"));
                tuplesToCheck.Add(("MRRReports", "Title"));
                tuplesToCheck.Add(("MRRGraphs", "GraphTitle"));
                tuplesToCheck.Add(("NewsArticles", "Title"));
                tuplesToCheck.Add(("PcrCustomisation", "Title"));
                tuplesToCheck.Add(("PressRelease", "Title"));
                tuplesToCheck.Add(("Services", "Title"));
                tuplesToCheck.Add(("BecomePublisher", "Name"));
                tuplesToCheck.Add(("Career", "Name"));
                tuplesToCheck.Add(("Category", "CategoryName"));
                tuplesToCheck.Add(("Clients", "Name"));
                tuplesToCheck.Add(("Language", "LanguageName"));
                tuplesToCheck.Add(("Faqs", "FaqHeading"));
                tuplesToCheck.Add(("Blogs", "BlogTitle"));
                tuplesToCheck.Add(("MRRCluster", "ClusterName"));
                tuplesToCheck.Add(("Placeholders", "Text"));
                var model = new ChangeLog();
                model.TableName = name;
                // A fresh Guid is generated for each log. Every detail row below copies it so the
                // details link back to this header.
                model.ChangeLogId = Guid.NewGuid();
                model.RecordId = Convert.ToInt64(recordId);
                model.UserId = UserId == 0 ? null : UserId;
                model.ChangeType = "Modified";
                // Local server time is stored, not UTC.
                model.ChangeDate = DateTime.Now;

                var changeLogList = new List<ChangeLogDetails>();
                // Yields null for a type that is not listed, in which case no property name
                // matches and Title is left unset.
                var key = tuplesToCheck
                        .Where(tuple => tuple.Item1 == name)
                        .Select(tuple => tuple.Item2)
                        .FirstOrDefault();

                foreach (var property in modifiedEntry.OriginalValues.Properties)
                {
                    if (key == property.Name)
                    {
                        if (key == "GraphTitle")
                        {
                            // The graph's title is combined with its parent report's title, so the
                            // MRRReports navigation must be loaded. For example, graph "Revenue"
                            // in report "Solar" gives "Revenue of Report :Solar".
                            var val = "Report :" + ((MRRGraphs)modifiedEntry.Entity).MRRReports.Title;
                            model.Title = Convert.ToString(modifiedEntry.CurrentValues[property]) + " of " + val;
                        }
                        else
                        {
                            model.Title = Convert.ToString(modifiedEntry.CurrentValues[property]);
                        }
                    }

                    // A Modified entry lists every property, so this comparison keeps only the
                    // ones that actually changed. For example, Title changing from "A" to "B" adds
                    // one detail row with OldValue "A" and NewValue "B", and untouched columns add
                    // nothing.
                    if (!Object.Equals(modifiedEntry.OriginalValues[property], modifiedEntry.CurrentValues[property]))
                    {
                        changeLogList.Add(new ChangeLogDetails
                        {
                            ChangeLogId = model.ChangeLogId,
                            PropertyName = property.Name,
                            OldValue = Convert.ToString(modifiedEntry.OriginalValues[property]),
                            NewValue = Convert.ToString(modifiedEntry.CurrentValues[property])
                        });
                    }
                }

                // The rows are only added to the tracker here; the caller's base save call
                // persists them.
                ChangeLog.Add(model);
                ChangeLogDetails.AddRange(changeLogList);
            }
            catch (Exception)
            {
                // The exception propagates to the save override, which then never reaches the base
                // save, so neither the data nor the audit rows are written.
                throw;
            }
        }

        /// <summary>
        /// A deletion is recorded as a single header row with no ChangeLogDetails. The user id is
        /// mapped the same way as for modifications, with 0 becoming null.
        /// </summary>
        private void LogDeletedEntry(string tableName, object recordId, long UserId)
        {
            var model = new ChangeLog();
            model.TableName = tableName;
            model.RecordId = Convert.ToInt64(recordId);
            model.UserId = UserId == 0 ? null : UserId;
            model.ChangeType = "Deleted";
            model.ChangeDate = DateTime.Now;
            ChangeLog.Add(model);
        }
    }
}
