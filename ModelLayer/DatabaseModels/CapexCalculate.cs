/*
 * Holds one CapexCalculate row keyed by CapexId: a contact's name, email, mobile and company, plus
 * report title, location, capacity, budget and timeline answers.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CapexCalculate
    {
        [Key]
        public long CapexId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string Company { get; set; }
        public string ReportTitle { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// AnnualCapacity and Budget are free text, not numbers, so no range check applies to them
        /// here.
        /// </summary>
        public string AnnualCapacity { get; set; }
        public string Budget { get; set; }
        public string Timeline { get; set; }
        public long CreatedBy { get; set; }
        /// <summary>
        /// Both dates default to DateTime.UtcNow when the object is built, so they hold UTC time
        /// unless a caller sets them.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
