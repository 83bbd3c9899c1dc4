/*
 * Records one billing order: the MRRReports row and cluster-license mapping it refers to through
 * foreign keys, the total price, payment state, and the buyer's contact, address and order-note
 * details.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class MRRBillingInformations
    {
        [Key]
        public long MRRBillingInformationID { get; set; }
        public long MRRReportID { get; set; }
        [ForeignKey("MRRReportID")]
        public MRRReports MRRReports { get; set; }
        /// <summary>
        /// The linked MRRClusterLicenseMapping carries its own ClusterPrice; TotalPrice is a
        /// separate stored value.
        /// </summary>
        public long ClusterLicenseMappingID { get; set; }
        [ForeignKey("ClusterLicenseMappingID")]
        public MRRClusterLicenseMapping MRRClusterLicenseMapping { get; set; }
        public decimal TotalPrice { get; set; }
        /// <summary>
        /// IsPaid starts false, so a new billing row counts as unpaid until it is set.
        /// </summary>
        public bool IsPaid { get; set; }
        /// <summary>
        /// StripeTrackingID is a free-text string; paymode is a bare int with no enum tied to it.
        /// </summary>
        public string StripeTrackingID { get; set; }
        public int paymode { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Company { get; set; }
        public string JobTitle { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string ZipCode { get; set; }
        public string OrderNote { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
