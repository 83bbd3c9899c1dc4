/*
 * Declares enquiry intake and review. Four Add methods record contact, blog, publisher and
 * customization requests from plain arguments, and paged queries, id lookups, deletions and lists
 * read them back.
 */
using DataLayer;
using Microsoft.Extensions.Options;
using ModelLayer.DatabaseModels;
using System;
using System.Data.SqlClient;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using UtilityLayer;

namespace BusinessLayer.ContacrUs
{
    public interface IContactUs
    {
        /// <summary>
        /// Every field arrives as a separate positional argument, most of them strings, so the
        /// order FirstName, LastName, Country, CompanyName, CompanyEmailAddress, PhoneNo,
        /// AreaOfIntrest, Message, Accepct, JobTitle, ContactType must be kept exactly; a swapped
        /// pair of strings still compiles.
        /// </summary>
        Task<string> Add(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType);
        /// <summary>
        /// Same arguments in the same order as Add, with BlogTitle appended at the end.
        /// </summary>
        Task<string> AddBlogEnquery(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle, int ContactType, string BlogTitle);
        /// <summary>
        /// Same arguments as Add but without the trailing ContactType.
        /// </summary>
        Task<string> AddPublisher(string FirstName, string LastName, string Country, string CompanyName, string CompanyEmailAddress, string PhoneNo, string AreaOfIntrest, string Message, bool Accepct, string JobTitle);
        /// <summary>
        /// Has its own argument order, starting with Name and Company rather than first and last
        /// names, and takes no Accepct flag.
        /// </summary>
        Task<string> AddRequestCustomization(string Name, string Company, string Email, string Mobile, string ReportName, string CustomizationType, string Timeline, string Message);
        Task<Tuple<string, int>> GetContactUsData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetInsightsRequestData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<Tuple<string, int>> GetPublisherData(string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        /// <summary>
        /// IsPaid comes first, ahead of the usual search and paging arguments.
        /// </summary>
        Task<Tuple<string, int>> GetOrderData(bool IsPaid, string SearchText, int PageNumber, int PageSize, string OrderBy, string OrderDir);
        Task<string> GetDataById(long ContactUsID);
        /// <summary>
        /// Keyed by MRRBillingInformationID rather than ContactUsID.
        /// </summary>
        Task<string> GetOrderDataById(long MRRBillingInformationID);
        Task<string> GetDataPublisherById(long PublisherId);
        Task<string> GetDataRequestById(long RequestId);
        /// <summary>
        /// These three deletions are synchronous and take LoginUserID before the record id.
        /// </summary>
        string DeleteContact(long LoginUserID, long ContactUsID);
        string DeleteRequest(long LoginUserID, long RequestId);
        string DeletePublisher(long LoginUserID, long PublisherId);
        string ListOfContactUs();
        string ListOfPublisher();
        string ListOfRequestSample();
    }
}
