/*
 * Reads change-log records for display: the detail rows of one log, a searched, filtered and paged
 * list of logs with their Registration, and the distinct table names for a selector. The detail
 * and drop-down results are wrapped in the ResponseModel field, with the payload serialized into
 * Data and then the whole response serialized again. The paged list instead returns the serialized
 * entities together with the unpaged total. The ResponseModel object lives as long as the service,
 * so a field set by one call stays set for the next call unless that call overwrites it.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer;
using UtilityLayer.Extensions;
using static UtilityLayer.StaticMessages.Messages;

namespace BusinessLayer.ChangesLogs
{
    public class ChangesLogsService : IChangesLogs
    {
        private readonly DatabaseContext _context;
        private readonly ResponseModel ResponseMessage = new ResponseModel();
        public ChangesLogsService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        public async Task<string> GetChangeLogDetailById(Guid id)
        {
            try
            {
                // Loads every detail row whose ChangeLogId matches, with its parent ChangeLog
                // included and without change tracking. No match gives an empty list, which still
                // takes the success branch and serializes as an empty JSON array.
                var EntityList = await _context.ChangeLogDetails.Include(p => p.ChangeLog).AsNoTracking().Where(p=>p.ChangeLogId == id).ToListAsync();
                if (EntityList != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(EntityList);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Log Chnages");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<Tuple<string, int>> GetChangesLogsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir, string TableName)
        {
            try
            {
                // When no sort column is given, the list is sorted by ChangeDate.
                if (string.IsNullOrWhiteSpace(OrderBy))
                {
                    OrderBy = "ChangeDate";
                }

                if (string.IsNullOrWhiteSpace(SearchText))
                {
                    SearchText = string.Empty;
                }

                var TotalCount = 0;
                var EntityList = new List<ChangeLog>();

                TableName = TableName?.ToLower();
                // After the line above, SearchText is never null or whitespace. This is therefore
                // false only when the caller sent the literal text "null", which turns the search
                // filter off. An empty SearchText keeps the filter on, but Contains("") matches
                // every row whose Registration name or Title is non-null.
                bool hasSearchText = string.IsNullOrWhiteSpace(SearchText) || SearchText != "null";

                var query = _context.ChangeLog.Include(p => p.Registration)
                    .Where(p => !hasSearchText || (p.Registration.Name.ToLower().Contains(SearchText.ToLower())            || p.Title.ToLower().Contains(SearchText.ToLower())));

                if (!string.IsNullOrEmpty(TableName))
                {
                    // Both sides are lower-cased, so "Clients" and "clients" select the same logs.
                    query = query.Where(p => p.TableName.ToLower() == TableName);
                }

                // The count is taken before paging, so TotalCount is the size of the whole
                // filtered set that a pager needs.
                TotalCount = await query.CountAsync();

                // PageNumber is one-based: page 3 with PageSize 10 skips 20 rows and returns rows
                // 21 to 30 in the requested order.
                EntityList = await query
                    .OrderBy(OrderBy, OrderDir)
                    .Skip((PageNumber - 1) * PageSize)
                    .Take(PageSize)
                    .ToListAsync();

                return new Tuple<string, int>(EntityList.SerializeObjectWithLoopHandling(), TotalCount);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> GetChangeLogForDropDown()
        {
            try
            {
                // Projects only TableName and removes duplicates inside the query, giving one
                // entry per table that has log rows.
                var EntityList = await _context.ChangeLog
                   .AsNoTracking().Select(p => p.TableName).Distinct().ToListAsync();
                if (EntityList != null)
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(EntityList);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = DataNotFound.Replace("@Type", "Log Chnages");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
