using DataLayer;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.ExcelLog
{
    public class ExcelLogService : IExcelLog
    {
        private readonly DatabaseContext _context;
        /// <summary>
        /// One instance for the service's lifetime; each method sets IsSuccess and a message on it,
        /// then serializes it as the return value.
        /// </summary>
        readonly ResponseModel ResponseMessage = new ResponseModel();

        public ExcelLogService(DatabaseContext DatabaseContext)
        {
            _context = DatabaseContext;
        }

        public async Task<string> Add(string name,long registrationId)
        {
            try
            {
                // Only the file name and uploader are set here; counts and completion date stay at
                // their defaults until Update writes them.
                var ExcelLog = new ModelLayer.DatabaseModels.ExcelLog() { ExcelName = name, UploadedBy = registrationId };

                _context.Add(ExcelLog);
                // SaveChangesAsync returns the number of rows written, so Convert.ToBoolean gives
                // true for 1 and false for 0.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // Data holds the entity as its own JSON string, so the returned text nests
                    // JSON inside JSON and a caller must deserialize twice to reach the log.
                    ResponseMessage.Data = JsonConvert.SerializeObject(ExcelLog);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Excel Log");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Excel Log");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// ExcelId is expected to be the key of a header row written by Add; each call saves
        /// exactly one detail row at once.
        /// </summary>
        public async Task<string> AddDetailLog(long ExcelId,string ItemName,string ItemCode, string Remark)
        {
            try
            {
                var ExcelDetailLog = new ModelLayer.DatabaseModels.ExcelDetailLog() { ItemName = ItemName, ItemCode = ItemCode,ExcelLogId = ExcelId, Remark = Remark };

                _context.Add(ExcelDetailLog);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(ExcelDetailLog);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Excel Detail Log");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Excel Detail Log");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<string> Update(long ExcelId,int ExcelTotalRecords,int RecordsSkipped,int RecordsInserted,DateTime? CompleteDate)
        {
            try
            {
                // Find returns null when no row has this key, and the next line then throws a
                // NullReferenceException, which the catch rethrows.
                var ExcelLog = _context.ExcelLog.Find(ExcelId);
                ExcelLog.ExcelTotalRecords = ExcelTotalRecords;
                ExcelLog.RecordsSkipped = RecordsSkipped;
                ExcelLog.RecordsInserted = RecordsInserted;
                // A null CompleteDate is stored as null in UploadCompleteDate.
                ExcelLog.UploadCompleteDate = CompleteDate;

                _context.Update(ExcelLog);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(ExcelLog);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Excel Log");
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Excel Log");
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
