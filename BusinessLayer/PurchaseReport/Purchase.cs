/*
 * Declares the checkout flow for a report purchase. It loads a checkout page for a report and
 * license, saves billing details, reads billing information back and records a Stripe payment id
 * against it.
 */
using DataLayer;
using ModelLayer.DatabaseModels;
using System.Data.SqlClient;
using System.Threading.Tasks;
using UtilityLayer;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace BusinessLayer.PurchaseReport
{
    public interface IPurchase
    {
        Task<string> MRRCheckOutPage(long ReportId, long LicenseId); 
        Task<string> MRRBillingInformation(long CMBillingInformationID);
        /// <summary>
        /// All billing fields after ReportId and ClusterLicenseMappingID are positional strings, so
        /// their order must match exactly.
        /// </summary>
        Task<string> SaveMRRCheckOutData(long ReportId, long ClusterLicenseMappingID, string FirstName, string LastName, string Email, string Company, string Phone, string Address, string State, string City, string Country, string Zipcode, string OrderNote, string JobTitle);
        /// <summary>
        /// Records StripePaymentId against CMBillingInformationID.
        /// </summary>
        Task<string> UpdateMRRBillingInformation(long CMBillingInformationID, string StripePaymentId);
    }
}
