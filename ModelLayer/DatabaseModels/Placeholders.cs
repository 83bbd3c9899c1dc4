/*
 * Holds one placeholder as a Text and Value string pair keyed by PlaceholderId, with audit dates
 * at UTC creation time and IsValid starting true.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Placeholders
    {
        [Key]
        public long PlaceholderId { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
