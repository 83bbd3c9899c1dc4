/*
 * Saves a visitor's sample request built from separate form fields and then, only when the save
 * writes a row, fills an email model and passes it to the email service for an admin message and a
 * requester message. Request type 7 reads the item title from Insights; any other type reads it
 * from MRRReports, with the same ReportId in both cases. The outcome goes back as a
 * JSON-serialized ResponseModel. On success it carries the saved entity and a redirect to the
 * thanks page. That ResponseModel is an instance field, so a value set by one call stays for the
 * next call on the same instance unless that call overwrites it.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using ModelLayer.ResponseModel;
using Microsoft.EntityFrameworkCore;
using System;
using UtilityLayer.StaticMessages;
using System.Threading.Tasks;
using System.Linq;
using UtilityLayer.Email;
using ModelLayer.EmailModel;
using ModelLayer.UtilityModel;
using Microsoft.Extensions.Options;


namespace BusinessLayer.RequestSample
{
    using RequestSample = ModelLayer.DatabaseModels.RequestSample;

    public class RequestSempleServies : IRequestSemple
    {
        private readonly DatabaseContext _context;
        private readonly SmtpOptions _SmtpOptions;
        private readonly IEmailService _EmailService;
        /// <summary>
        /// Shared by every call on this instance; a failed save sets only IsSuccess and
        /// ErrorMessage, so Data, Url and IsRedirect keep whatever an earlier call put there.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        public RequestSempleServies(DatabaseContext DatabaseContext, IEmailService EmailService, IOptions<SmtpOptions> smtpOptions)
        {
            _context = DatabaseContext;
            _EmailService = EmailService;
            // Options are read once at construction; only AdminEmail is used, copied into each
            // email model.
            _SmtpOptions = smtpOptions.Value;
        }

        #region Add
        public async Task<string> Add(string FName, string LName, string Email, string Country, string Phone, string Title, string Company, string Description, long ReportId, int RequestType)
        {
            try
            {
                // First and last name are joined with one space, so "Ann" and "Lee" become "Ann
                // Lee"; the email model builds the same string again.
                string name = FName + " " + LName;
                RequestSample requestSample = new RequestSample()
                {
                    Name = name,
                    Email = Email,
                    CountryID = Country,
                    MobileNumber = Phone,
                    JobTitle = Title,
                    CompanyName = Company,
                    SpecificRequest = Description,
                    ReportId = ReportId,
                    TypeId = RequestType
                };
                await _context.AddAsync(requestSample);
                // SaveChangesAsync returns the number of rows written and Convert.ToBoolean turns
                // any nonzero count into true, so the response and emails below run only after at
                // least one row is saved.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // Serialized after the save, so values the database filled in during
                    // SaveChanges appear in Data.
                    ResponseMessage.Data = Newtonsoft.Json.JsonConvert.SerializeObject(requestSample);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "RequestSample");
                    ResponseMessage.IsRedirect = true;
                    ResponseMessage.Url = "/checkout/thanks";
                    string ReportTitle = string.Empty;
                    string ReportType = string.Empty;
                    // Type 7 looks up Insights by InsightID and every other type looks up
                    // MRRReports by ReportId; when no row matches, the ?. operator leaves the
                    // title null.
                    if (RequestType != 7)
                    {
                        ReportTitle = _context.MRRReports.Where(p => p.ReportId == ReportId).FirstOrDefault()?.Title;
                        ReportType = "CYBEDOR Reports";
                    }
                    else
                    {
                        ReportTitle = _context.Insights.Where(p => p.InsightID == ReportId).FirstOrDefault()?.InsightTitle;
                        ReportType = "Insights";
                    }
                    // One model feeds both emails; Year uses UTC, so near New Year it can differ
                    // from the local year.
                    ContactUsEmailSendModel model = new ContactUsEmailSendModel()
                    {
                        Email = Email,
                        Name = FName + " " + LName,
                        PhoneNumber = Phone,
                        CompanyName = Company,
                        Country = Country,
                        JobTitle = Title,
                        Messages = Description,
                        Year = DateTime.UtcNow.Year.ToString(),
                        ReportName = ReportTitle,
                        RequestType = UtilityLayer.ENum.EnumToName.GetRequestTypeType(RequestType),
                        ReportType = ReportType,
                        AdminEmail = _SmtpOptions.AdminEmail
                    };
                    // The same type-7 test as above picks the insight pair of email methods or the
                    // report pair; each pair has an admin method and a requester method.
                    if (RequestType != 7)
                    {
                        _EmailService.SendAdminReportQueryEmailAsync(model);
                        _EmailService.SendReportQueryEmailAsync(model);
                    }
                    else
                    {
                        _EmailService.SendAdminReportInsightQueryEmailAsync(model);
                        _EmailService.SendInsightQueryEmailAsync(model);
                    }
                }
                else
                {
                    // Failure sets no redirect, so the caller sees only the error message and
                    // flag.
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "RequestSample");
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion Add
    }
}
