/*
 * Entity for one publisher sign-up form, holding contact, company, area and message fields plus
 * the Accepct flag.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class BecomePublisher
    {
        [Key]
        public long PublisherId { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
        public string CompanyName { get; set; }
        public string CompanyEmailAddress { get; set; }
        public string PhoneNo { get; set; }
        public string AreaOfIntrest { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Defaults to false when a JSON body omits it.
        /// </summary>
        public bool Accepct { get; set; }
        public string JobTitle { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
