/*
 * Records a sample request keyed by RequestId, with the requester's contact details, a specific
 * request text, a ReportId and an int TypeId.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class RequestSample
    {
        [Key]
        public long RequestId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// CountryID is a string, while CountryList keys are longs; no foreign-key attribute links
        /// them.
        /// </summary>
        public string CountryID { get; set; }
        public string MobileNumber { get; set; }
        public string JobTitle { get; set; }
        public string CompanyName { get; set; }
        public string SpecificRequest { get; set; }
        public long ReportId { get; set; }
        public int TypeId { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
