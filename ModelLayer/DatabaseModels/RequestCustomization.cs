/*
 * Records a customization request keyed by RequestCustomizationId: the requester's name, company,
 * email and mobile, the report name, customization type, timeline and message, all as strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class RequestCustomization
    {
        [Key]
        public long RequestCustomizationId { get; set; }
        public string Name { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        /// <summary>
        /// ReportName is text, not a report id, so it is not tied to any stored report.
        /// </summary>
        public string ReportName { get; set; }
        public string CustomizationType { get; set; }
        public string Timeline { get; set; }
        public string Message { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
