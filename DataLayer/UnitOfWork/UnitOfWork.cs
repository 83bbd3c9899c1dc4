/*
 * Gives services typed access to DatabaseContext. UnitOfWork hands out a new Repository<T> on each
 * call, all sharing its one context. A repository either counts rows of T through EF or runs a
 * named table-returning function on the context's raw connection, copying each column onto the T
 * property of the same name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace DataLayer
{
    // The unit of work over DatabaseContext: a repository for each type the services read.
    public class UnitOfWork
    {
        private readonly DatabaseContext context;
        public UnitOfWork(DatabaseContext context) { this.context = context; }

        public Repository<T> GetRepositoryAsync<T>() where T : class, new() => new Repository<T>(context);
    }

    public class Repository<T> where T : class, new()
    {
        private readonly DatabaseContext context;
        public Repository(DatabaseContext context) { this.context = context; }

        public Task<int> CountAsync(Expression<Func<T, bool>> predicate) => context.Set<T>().CountAsync(predicate);

        // Calls a stored procedure (a PostgreSQL function returning a table) with args as @p0, @p1, ...
        // and fills a T from each row, column by property name.
        public async Task<List<T>> GetManyAsync(string storedProcedureName, params object[] args)
        {
            var rows = new List<T>();
            // The connection is opened explicitly so the raw command runs on EF's own connection,
            // and the finally block closes it again even when the query or the reading throws.
            await context.Database.OpenConnectionAsync();
            try
            {
                using var command = context.Database.GetDbConnection().CreateCommand();
                // With two args the text is SELECT * FROM "name"(@p0, @p1), and with no args it is
                // "name"(). The double quotes keep the function name's case in PostgreSQL.
                command.CommandText = $"SELECT * FROM \"{storedProcedureName}\"({string.Join(", ", args.Select((a, i) => "@p" + i))})";
                for (int i = 0; i < args.Length; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "p" + i;
                    // A null arg is sent as DBNull.Value, because ADO.NET treats a parameter whose
                    // Value is null as unset rather than as SQL NULL.
                    parameter.Value = args[i] ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                using var reader = await command.ExecuteReaderAsync();
                while (await reader.ReadAsync())
                {
                    var row = new T();
                    // Columns match properties by exact, case-sensitive name. A column with no
                    // matching property is skipped, a NULL column leaves the property at its
                    // default, and a value whose type doesn't fit the property makes SetValue
                    // throw.
                    for (int i = 0; i < reader.FieldCount; i++)
                        if (!reader.IsDBNull(i))
                            typeof(T).GetProperty(reader.GetName(i))?.SetValue(row, reader.GetValue(i));
                    rows.Add(row);
                }
            }
            finally
            {
                await context.Database.CloseConnectionAsync();
            }
            return rows;
        }
    }
}
