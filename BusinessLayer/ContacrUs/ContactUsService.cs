/*
 * Stores and administers the website's enquiry forms (contact-us and blog enquiries, publisher
 * applications and customization requests), and lists sample requests and orders for the admin
 * side. Each form method adds one entity, saves it, fills the response and then starts the admin
 * and visitor e-mails through SendEmails. The admin list methods build a filtered query and pass
 * it to Page, which counts every match and returns one serialized page together with that count.
 * The get-by-id, delete and list methods end in Found, SoftDelete and ListOf. Every method that
 * returns a string serializes the one ResponseMessage field, so all of them share that object
 * within a service instance.
 */
using DataLayer;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using ModelLayer.EmailModel;
using ModelLayer.ResponseModel;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilityLayer.Email;
using UtilityLayer.Extensions;
using UtilityLayer.StaticMessages;

namespace BusinessLayer.ContacrUs
{
    using ContactUs = ModelLayer.DatabaseModels.ContactUs;
    using RequestSample = ModelLayer.DatabaseModels.RequestSample;

    public class ContactUsService : IContactUs
    {
        private readonly DatabaseContext _context;
        private readonly SmtpOptions _SmtpOptions;
        private readonly IEmailService _EmailService;
        /// <summary>
        /// One response object serves every call on the instance and is never reset. Each method
        /// sets only the members its branch needs, so a member such as ErrorMessage or Data written
        /// by an earlier call on the same instance still appears in the JSON of a later call.
        /// </summary>
        private readonly ResponseModel ResponseMessage = new ResponseModel();

        /// <summary>
        /// The SMTP options are read once through Value. Only AdminEmail is used, by SendEmails.
        /// </summary>
        public ContactUsService(DatabaseContext DatabaseContext, IEmailService EmailService, IOptions<SmtpOptions> smtpOptions)
        {
            _context = DatabaseContext;
            _EmailService = EmailService;
            _SmtpOptions = smtpOptions.Value;
        }

        #region Website forms
        /// <summary>
        /// The plain contact-us form is a blog enquiry with no blog title. A null title makes the
        /// e-mail use the area of interest and the "Contact Us Enquiry" type.
        /// </summary>
        public Task<string> Add(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType)
            => AddBlogEnquery(FirstName, LastName, Country, CompanyName, CompanyEmailAddress, PhoneNo, AreaOfIntrest, Message, Accepct, JobTitle, ContactType, null);

        /// <summary>
        /// BlogTitle decides what kind of enquiry this is. With a title such as "Cloud trends", the
        /// mail gets ReportName "Cloud trends", ReportType "Blog" and RequestType "Blog Enquiry".
        /// With null, ReportName becomes AreaOfIntrest, ReportType becomes "Area of interest" and
        /// RequestType becomes "Contact Us Enquiry".
        /// </summary>
        public async Task<string> AddBlogEnquery(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType, string BlogTitle)
        {
            try
            {
                ContactUs contactUs = new ContactUs()
                {
                    FirstName = FirstName,
                    LastName = LastName,
                    Country = Country,
                    CompanyName = CompanyName,
                    CompanyEmailAddress = CompanyEmailAddress,
                    PhoneNo = PhoneNo,
                    AreaOfIntrest = AreaOfIntrest,
                    Message = Message,
                    Accepct = Accepct,
                    JobTitle = JobTitle,
                    ContactType = ContactType,
                    BlogTitle = BlogTitle
                };
                await _context.AddAsync(contactUs);
                // SaveChangesAsync returns the number of state entries written. Convert.ToBoolean
                // maps 0 to false and any other count to true, so writing the single added row
                // counts as success.
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    // The entity is serialized after the save, so the JSON shows it as EF left it
                    // after the insert.
                    ResponseMessage.Data = JsonConvert.SerializeObject(contactUs);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Contact Us");
                    // The mails are started only after a successful save, so a failed save sends
                    // nothing. The response members are already set and do not depend on the
                    // mails.
                    SendEmails(new ContactUsEmailSendModel()
                    {
                        Email = CompanyEmailAddress,
                        Name = FirstName + " " + LastName,
                        PhoneNumber = PhoneNo,
                        CompanyName = CompanyName,
                        JobTitle = JobTitle,
                        Country = Country,
                        Messages = Message,
                        ReportName = BlogTitle ?? AreaOfIntrest,
                        ReportType = BlogTitle == null ? "Area of interest" : "Blog",
                        RequestType = BlogTitle == null ? "Contact Us Enquiry" : "Blog Enquiry"
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Contact Us");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The publisher form keeps a single Name field. First and last name are joined with one
        /// space, so "First" and "Last" become "First Last", and the same joined name is used in
        /// the mail.
        /// </summary>
        public async Task<string> AddPublisher(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle)
        {
            try
            {
                BecomePublisher publisher = new BecomePublisher()
                {
                    Name = FirstName + " " + LastName,
                    Country = Country,
                    CompanyName = CompanyName,
                    CompanyEmailAddress = CompanyEmailAddress,
                    PhoneNo = PhoneNo,
                    AreaOfIntrest = AreaOfIntrest,
                    Message = Message,
                    Accepct = Accepct,
                    JobTitle = JobTitle
                };
                await _context.AddAsync(publisher);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(publisher);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Publisher");
                    // A publisher mail always names the area of interest as the report and uses
                    // the "Become a Publisher Request" type.
                    SendEmails(new ContactUsEmailSendModel()
                    {
                        Email = CompanyEmailAddress,
                        Name = publisher.Name,
                        PhoneNumber = PhoneNo,
                        CompanyName = CompanyName,
                        JobTitle = JobTitle,
                        Country = Country,
                        Messages = Message,
                        ReportName = AreaOfIntrest,
                        ReportType = "Area of interest",
                        RequestType = "Become a Publisher Request"
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Publisher");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The customization request is stored field by field as received, with no splitting or
        /// joining of names.
        /// </summary>
        public async Task<string> AddRequestCustomization(string Name, string Company, string Email, string Mobile, string ReportName, string CustomizationType, string Timeline, string Message)
        {
            try
            {
                RequestCustomization requestCustomization = new RequestCustomization()
                {
                    Name = Name,
                    Company = Company,
                    Email = Email,
                    Mobile = Mobile,
                    ReportName = ReportName,
                    CustomizationType = CustomizationType,
                    Timeline = Timeline,
                    Message = Message
                };
                await _context.AddAsync(requestCustomization);
                if (Convert.ToBoolean(await _context.SaveChangesAsync()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.Data = JsonConvert.SerializeObject(requestCustomization);
                    ResponseMessage.SuccessMessage = Messages.DataAdded.Replace("@Type", "Request Customization");
                    // The customization type and timeline reach the mail only inside the message
                    // text. For example, "Need regional data", "Regional" and "6 months" become
                    // "Need regional data (Regional, timeline: 6 months)". Country and JobTitle
                    // are not set for this mail.
                    SendEmails(new ContactUsEmailSendModel()
                    {
                        Email = Email,
                        Name = Name,
                        PhoneNumber = Mobile,
                        CompanyName = Company,
                        Messages = Message + " (" + CustomizationType + ", timeline: " + Timeline + ")",
                        ReportName = ReportName,
                        ReportType = "Report",
                        RequestType = "Customization Request"
                    });
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotAdded.Replace("@Type", "Request Customization");
                }
                return JsonConvert.SerializeObject(ResponseMessage);
            }
            catch (Exception)
            {
                throw;
            }
        }

        // The admin and the visitor are mailed, as RequestSempleServies does (not awaited).
        private void SendEmails(ContactUsEmailSendModel model)
        {
            // The year and the admin address are filled in here, so the three form methods do not
            // set them. The year comes from UTC time.
            model.Year = DateTime.UtcNow.Year.ToString();
            model.AdminEmail = _SmtpOptions.AdminEmail;
            // Both sends start without waiting. The form method therefore returns to its caller
            // before mailing finishes, and a failed send does not change the response.
            _EmailService.SendAdminReportQueryEmailAsync(model);
            _EmailService.SendReportQueryEmailAsync(model);
        }
        #endregion Website forms

        #region Admin lists
        /// <summary>
        /// The full name is built as FirstName + " " + LastName before matching, so a search such
        /// as "first last" can match across the two columns. Only rows with IsValid true are
        /// listed.
        /// </summary>
        public Task<Tuple<string, int>> GetContactUsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            SearchText = SearchFor(SearchText);
            return Page(_context.ContactUs.Where(p => p.IsValid == true && ((p.FirstName + " " + p.LastName).ToLower().Contains(SearchText)
                || p.CompanyEmailAddress.ToLower().Contains(SearchText) || p.CompanyName.ToLower().Contains(SearchText))), PageNumber, PageSize, OrderBy, OrderDir);
        }

        /// <summary>
        /// Report requests and insight requests share one query and differ only in the flag passed
        /// on.
        /// </summary>
        public Task<Tuple<string, int>> GetRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
            => GetRequestSampleData(false, SearchText, PageNumber, PageSize, OrderBy, OrderDir);

        public Task<Tuple<string, int>> GetInsightsRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
            => GetRequestSampleData(true, SearchText, PageNumber, PageSize, OrderBy, OrderDir);

        // Requests about reports, or (request type 7) about insights.
        private Task<Tuple<string, int>> GetRequestSampleData(bool Insight, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            SearchText = SearchFor(SearchText);
            // The request type must agree with the flag. With Insight true, only rows with TypeId
            // 7 are kept. With false, rows of every other TypeId are kept and type 7 is left out.
            return Page(_context.RequestSample.Where(p => p.IsValid == true && (p.TypeId == 7) == Insight
                && (p.Name.ToLower().Contains(SearchText) || p.Email.ToLower().Contains(SearchText) || p.CompanyName.ToLower().Contains(SearchText))), PageNumber, PageSize, OrderBy, OrderDir);
        }

        public Task<Tuple<string, int>> GetPublisherData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            SearchText = SearchFor(SearchText);
            return Page(_context.BecomePublisher.Where(p => p.IsValid == true && (p.Name.ToLower().Contains(SearchText)
                || p.CompanyEmailAddress.ToLower().Contains(SearchText) || p.CompanyName.ToLower().Contains(SearchText))), PageNumber, PageSize, OrderBy, OrderDir);
        }

        // Orders (MRRBillingInformations), paid or not yet paid, with their report.
        public Task<Tuple<string, int>> GetOrderData(bool IsPaid, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir = "desc")
        {
            SearchText = SearchFor(SearchText);
            // The report of each order is loaded with it, so every order on the page is serialized
            // with its report.
            return Page(_context.MRRBillingInformations.Include(p => p.MRRReports).Where(p => p.IsValid == true && p.IsPaid == IsPaid
                && ((p.FirstName + " " + p.LastName).ToLower().Contains(SearchText) || p.Email.ToLower().Contains(SearchText) || p.Company.ToLower().Contains(SearchText))), PageNumber, PageSize, OrderBy, OrderDir);
        }

        // No search text (or the text "null") matches every row.
        private static string SearchFor(string SearchText)
            => string.IsNullOrWhiteSpace(SearchText) || SearchText == "null" ? string.Empty : SearchText.ToLower();

        // One page of the rows, by CreatedDate unless another column is asked for, and the count of all of them.
        private static async Task<Tuple<string, int>> Page<T>(IQueryable<T> query, int PageNumber, int PageSize, string OrderBy, string OrderDir)
        {
            // The count runs on the filtered query before ordering and paging, so it gives all
            // matches and not just the size of the page.
            int TotalCount = await query.CountAsync();
            // OrderBy is a column name given as text, together with a direction, and falls back to
            // CreatedDate when blank. PageNumber counts from 1: page 3 with PageSize 10 skips 20
            // rows and returns rows 21 to 30.
            return new Tuple<string, int>((await query.OrderBy(string.IsNullOrWhiteSpace(OrderBy) ? "CreatedDate" : OrderBy, OrderDir)
                .Skip((PageNumber - 1) * PageSize).Take(PageSize).ToListAsync()).SerializeObjectWithLoopHandling(), TotalCount);
        }
        #endregion Admin lists

        #region Get by id
        /// <summary>
        /// The lookup is by key with no IsValid filter, so a soft-deleted row is still returned.
        /// AsNoTracking keeps these read-only lookups out of the change tracker.
        /// </summary>
        public async Task<string> GetDataById(long ContactUsID)
            => Found(await _context.ContactUs.AsNoTracking().Where(p => p.ContactUsID == ContactUsID).FirstOrDefaultAsync(), "Contact Us");

        /// <summary>
        /// The order is loaded with its report and with its license mappings, each mapping carrying
        /// its License.
        /// </summary>
        public async Task<string> GetOrderDataById(long MRRBillingInformationID)
            => Found(await _context.MRRBillingInformations.AsNoTracking().Include(p => p.MRRReports).Include(p => p.MRRClusterLicenseMapping).ThenInclude(p => p.License)
                .Where(p => p.MRRBillingInformationID == MRRBillingInformationID).FirstOrDefaultAsync(), "Order");

        public async Task<string> GetDataPublisherById(long PublisherId)
            => Found(await _context.BecomePublisher.AsNoTracking().Where(p => p.PublisherId == PublisherId).FirstOrDefaultAsync(), "Publisher");

        public async Task<string> GetDataRequestById(long RequestId)
            => Found(await _context.RequestSample.AsNoTracking().Where(p => p.RequestId == RequestId).FirstOrDefaultAsync(), "Request");

        private string Found(object data, string type)
        {
            if (data != null)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = data.SerializeObjectWithLoopHandling();
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", type);
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion Get by id

        #region Delete
        /// <summary>
        /// Deletion is soft: IsValid is set to false, so every list and search here, all of which
        /// filter on IsValid, stops showing the row. The row itself stays in the table. Find looks
        /// in the tracked entities before querying the database.
        /// </summary>
        public string DeleteContact(long LoginUserID, long ContactUsID)
        {
            ContactUs contactUs = _context.ContactUs.Find(ContactUsID);
            if (contactUs != null)
            {
                contactUs.IsValid = false;
                contactUs.ModifiedBy = LoginUserID;
                contactUs.ModifiedDate = DateTime.UtcNow;
            }
            return SoftDelete(contactUs, "Contact Us");
        }

        public string DeleteRequest(long LoginUserID, long RequestId)
        {
            RequestSample request = _context.RequestSample.Find(RequestId);
            if (request != null)
            {
                request.IsValid = false;
                request.ModifiedBy = LoginUserID;
                request.ModifiedDate = DateTime.UtcNow;
            }
            return SoftDelete(request, "Request");
        }

        public string DeletePublisher(long LoginUserID, long PublisherId)
        {
            BecomePublisher publisher = _context.BecomePublisher.Find(PublisherId);
            if (publisher != null)
            {
                publisher.IsValid = false;
                publisher.ModifiedBy = LoginUserID;
                publisher.ModifiedDate = DateTime.UtcNow;
            }
            return SoftDelete(publisher, "Publisher");
        }

        /// <summary>
        /// A null entity means the id was not found, and nothing is saved. Update marks the whole
        /// entity as modified, so SaveChanges writes the row even when it was already invalid. A
        /// count of 0 reports "not deleted".
        /// </summary>
        private string SoftDelete(object entity, string type)
        {
            if (entity == null)
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.DataNotFound.Replace("@Type", type);
            }
            else
            {
                _context.Update(entity);
                if (Convert.ToBoolean(_context.SaveChanges()))
                {
                    ResponseMessage.IsSuccess = true;
                    ResponseMessage.SuccessMessage = Messages.DataDeleted.Replace("@Type", type);
                }
                else
                {
                    ResponseMessage.IsSuccess = false;
                    ResponseMessage.ErrorMessage = Messages.DataNotDeleted.Replace("@Type", type);
                }
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion Delete

        #region Lists
        /// <summary>
        /// These lists are unpaged and return every valid row of the table.
        /// </summary>
        public string ListOfContactUs()
            => ListOf(_context.ContactUs.Where(p => p.IsValid == true).ToList(), "Contact Us");

        public string ListOfPublisher()
            => ListOf(_context.BecomePublisher.Where(p => p.IsValid == true).ToList(), "Publisher");

        public string ListOfRequestSample()
            => ListOf(_context.RequestSample.Where(p => p.IsValid == true).ToList(), "Request");

        private string ListOf<T>(System.Collections.Generic.List<T> list, string type)
        {
            // An empty list is reported as a failure with the no-data message, not as success with
            // an empty array.
            if (list.Count > 0)
            {
                ResponseMessage.IsSuccess = true;
                ResponseMessage.Data = JsonConvert.SerializeObject(list);
            }
            else
            {
                ResponseMessage.IsSuccess = false;
                ResponseMessage.ErrorMessage = Messages.NoDataFound.Replace("@Type", type);
            }
            return JsonConvert.SerializeObject(ResponseMessage);
        }
        #endregion Lists
    }
}
