using Microsoft.EntityFrameworkCore;

namespace DataLayer
{
    // The code was written for SQL Server, whose default collation ignores case in =, LIKE and ordering:
    // on PostgreSQL every string column is citext, which does the same.
    public partial class DatabaseContext
    {
        /// <summary>
        /// Applies to every string property, including ones added later.
        /// </summary>
        protected override void ConfigureConventions(ModelConfigurationBuilder configurationBuilder)
            => configurationBuilder.Properties<string>().HaveColumnType("citext");

        /// <summary>
        /// citext columns need the extension to exist first, so migrations create it here.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
            => modelBuilder.HasPostgresExtension("citext");
    }
}
