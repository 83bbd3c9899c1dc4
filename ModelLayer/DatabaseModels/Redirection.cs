/*
 * Holds a URL redirection keyed by RedirectionId, pairing an OldUrl with a NewUrl as plain strings
 * with no format or uniqueness check here, plus audit fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Redirection
    {
        [Key]
        public long RedirectionId { get; set; }
        public string OldUrl { get; set; }
        public string NewUrl { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
