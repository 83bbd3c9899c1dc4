/*
 * Turns checkout input for a market research report into a stored billing record, marks that
 * record paid once a Stripe payment completes, and returns every result as a JSON-serialized
 * ResponseModel. SaveMRRCheckOutData inserts an unpaid MRRBillingInformations row and redirects to
 * payment initiation with its ID. UpdateMRRBillingInformation then takes that ID and the Stripe
 * payment ID. MRRBillingInformation and MRRCheckOutPage only read the data those pages need. All
 * methods share one DatabaseContext and one ResponseModel held by the service. Both write paths
 * send notification emails through IEmailService after a successful save, the second only within
 * ten minutes of creation.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using ModelLayer.MRRModels.ReponseModels;
using ModelLayer.DatabaseModels;
using ModelLayer.EmailModel;
using ModelLayer.ResponseModel;
using ModelLayer.UtilityModel;
using ModelLayer.WebsiteModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.EncryptDecrypt;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

using UtilityLayer.Email;
using Microsoft.Extensions.Options;

namespace BusinessLayer.PurchaseReport
{
    public class PurchaseService : IPurchase
    {
        private readonly DatabaseContext _context;
        private readonly IEncrypDecrypt _Encrypt;
        private readonly BusinessLayer.Login.ILogin _Login;
        private readonly SmtpOptions _SmtpOptions;
        private readonly IEmailService _EmailService;

        /// <summary>
        /// Shared by every method of this service instance: each call sets IsSuccess and its
        /// message fields and then serializes the whole object, so fields a call leaves untouched
        /// carry over from an earlier call on the same instance.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        public PurchaseService(
            DatabaseContext DatabaseContext,
            BusinessLayer.Login.ILogin Login,
            IEncrypDecrypt Encrypt,
            IEmailService EmailService,
           IOptions<SmtpOptions> smtpOptions
            )
        {
            _context = DatabaseContext;
            _Login = Login;
            _Encrypt = Encrypt;
            _SmtpOptions = smtpOptions.Value;
            _EmailService = EmailService;
        }
        #region MRR

        public async Task<string> MRRBillingInformation(long CMBillingInformationID)
        {
            try
            {

                // Loads the billing row with its report, its cluster-license mapping and that
                // mapping's License in one query; FirstOrDefaultAsync yields null when the ID
                // matches nothing, which selects the not-found branch.
                var data = await _context.MRRBillingInformations.Include(p => p.MRRReports).Include(p => p.MRRClusterLicenseMapping).ThenInclude(p=>p.License).Where(p => p.MRRBillingInformationID == CMBillingInformationID).FirstOrDefaultAsync();

                if(data!=null)
                {
                    ResponseMessage.IsSuccess = true;

                    // Data holds the entity as a JSON string that is then serialized again inside
                    // the response, so a caller decodes twice: once for ResponseModel and once for
                    // the billing object.
                    ResponseMessage.Data = JsonConvert.SerializeObject(data);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", "Billing Information");
                }

                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }


        public async Task<string> MRRCheckOutPage(long ReportId, long LicenseId)
        {
            try
            {
               

                // The two queries run one after the other because each await finishes before the
                // next initializer starts, as a single DbContext requires; either may be null when
                // its ID matches nothing, and the response still reports success.
                MRRCheckOut checkOut = new MRRCheckOut()
                {
                    License = await _context.MRRClusterLicenseMapping.Include(p => p.License).Where(p => p.ClusterLicenseMappingID == LicenseId).FirstOrDefaultAsync(), 
                    MRRReports = await _context.MRRReports.Include(p=>p.Language).Where(p => p.ReportId == ReportId).FirstOrDefaultAsync(),

                };

                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = checkOut.SerializeObjectWithLoopHandling();

             
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        public async Task<string> SaveMRRCheckOutData
            (long ReportId, long ClusterLicenseMappingID, 
            string FirstName, string LastName, string Email,
            string Company, string Phone, string Address, string State, string City, string Country, string Zipcode, string OrderNote, string JobTitle)
        {
            try
            {


                // Find returns an entity this context already tracks without a query, otherwise it
                // queries by key; its ClusterPrice is stored as the order's TotalPrice, so the
                // order keeps the mapping's price at the moment of ordering.
                var ClusterLicenseMapping = _context.MRRClusterLicenseMapping.Find(ClusterLicenseMappingID);
                MRRBillingInformations MRRBillingInformations = new MRRBillingInformations()
                {
                    Address = Address,
                    City = City,
                    ClusterLicenseMappingID = ClusterLicenseMappingID,
                    Country = Country,
                    MRRReportID = ReportId,
                    TotalPrice = ClusterLicenseMapping.ClusterPrice,
                    IsPaid = false,
                    FirstName = FirstName,
                    LastName = LastName,
                    Email = Email,
                    Company = Company,
                    OrderNote = OrderNote,
                    Phone = Phone,
                    ZipCode = Zipcode,
                    State = State,
                    JobTitle = JobTitle
                };

                _context.Add(MRRBillingInformations);
                // SaveChangesAsync returns the number of entities written; Convert.ToBoolean maps
                // 1 to true and 0 to false, so any nonzero count counts as success.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.IsRedirect = true;
                    // Built after saving, so a key generated by the database on insert is already
                    // on the entity; a new row with key 42 gives
                    // /purchase/paymentinitate?billingId=42.
                    ResponseMessage.Url = "/purchase/paymentinitate?billingId=" + MRRBillingInformations.MRRBillingInformationID;
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Order"); 



                    // Email Send Start 


                    var  reports = _context.MRRReports.Where(p => p.ReportId == ReportId).FirstOrDefault();
                    // The admin notification is sent only after the row is saved; the report is
                    // looked up again just for its Title, and the null-conditional below turns a
                    // missing report into a blank title instead of an exception.
                    ContactUsEmailSendModel contactUsEmailSendModel = new ContactUsEmailSendModel();
                    contactUsEmailSendModel.Email = Email;
                    contactUsEmailSendModel.Name = FirstName + " " + LastName;
                    contactUsEmailSendModel.PhoneNumber = Phone;
                    contactUsEmailSendModel.CompanyName = Company;
                    contactUsEmailSendModel.JobTitle = JobTitle;
                    // The Country field carries the whole postal address joined with commas, for
                    // example "1 Main St, Springfield, IL, US, 62701".
                    contactUsEmailSendModel.Country = Address + ", " + City + ", " + State + ", " + Country + ", " + Zipcode;
                    contactUsEmailSendModel.ReportName = reports?.Title + " at the price of " + ClusterLicenseMapping.ClusterPrice;
                    contactUsEmailSendModel.RequestType = "Order initiate";  
                    contactUsEmailSendModel.AdminEmail = _SmtpOptions.AdminEmail;
                    contactUsEmailSendModel.Messages = OrderNote;   
                    _EmailService.SendEmailForNewReportOrderInitiation(contactUsEmailSendModel);

                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Order");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        #region MRR 

        public async Task<string> UpdateMRRBillingInformation(long CMBillingInformationID, string StripePaymentId)
        {
            try
            {
                 

                var CMBillingInformation = await _context.MRRBillingInformations.Include(p=>p.MRRReports).
                   Include(p=>p.MRRClusterLicenseMapping).
                    Where(p => p.MRRBillingInformationID == CMBillingInformationID).FirstOrDefaultAsync();

                CMBillingInformation.IsPaid = true;
                CMBillingInformation.StripeTrackingID = StripePaymentId;
                // Marks the order paid by card and stamps ModifiedDate with UtcNow; the ten-minute
                // check below compares against this value.
                CMBillingInformation.paymode = (int)UtilityModels.PaymentModeEnum.CreditCard;
                CMBillingInformation.ModifiedDate = DateTime.UtcNow;
                // Update marks every property of the tracked entity modified, so the full row is
                // written back, not only the four fields set above.
                _context.Update(CMBillingInformation);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.IsRedirect = true;
                    ResponseMessage.Url = "/Stripe/PaymentSuccess/" + StripePaymentId;
                    ResponseMessage.SuccessMessage = Messages.DataUpdated.Replace("@Type", "Order");

                    // Emails go out only when payment lands within ten minutes of CreatedDate:
                    // created at minute 0 and paid at minute 7 gives 10 > 7, so both emails are
                    // sent; paid at minute 12 gives 10 > 12, which is false, so none are sent
                    // while the payment is still recorded.
                    if (CMBillingInformation.CreatedDate.AddMinutes(10) > CMBillingInformation.ModifiedDate)
                    {
                        // Email Send Start 
                         
                        ContactUsEmailSendModel contactUsEmailSendModel = new ContactUsEmailSendModel();
                        contactUsEmailSendModel.Email = CMBillingInformation.Email;
                        contactUsEmailSendModel.Name = CMBillingInformation.FirstName + " " + CMBillingInformation.LastName;
                        contactUsEmailSendModel.PhoneNumber = CMBillingInformation.Phone;
                        contactUsEmailSendModel.CompanyName = CMBillingInformation.Company;
                        contactUsEmailSendModel.Country = CMBillingInformation.Address + ", " + CMBillingInformation.City + ", " + CMBillingInformation.State + ", " + CMBillingInformation.Country + ", " + CMBillingInformation.ZipCode;
                        contactUsEmailSendModel.ReportName = CMBillingInformation.MRRReports?.Title + " at the price of " + CMBillingInformation.TotalPrice;
                        contactUsEmailSendModel.ReportType = "Market Research Report";
                        contactUsEmailSendModel.RequestType = "Order Completed";
                        contactUsEmailSendModel.AdminEmail = _SmtpOptions.AdminEmail;
                        contactUsEmailSendModel.Messages = CMBillingInformation.OrderNote;
                        contactUsEmailSendModel.JobTitle = CMBillingInformation.JobTitle;

                        _EmailService.SendEmailForOrderConfirmation(contactUsEmailSendModel);
                        _EmailService.SendEmailForNewReportOrderCompletion(contactUsEmailSendModel);
                    }
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Order");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }

            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        


    }
}
