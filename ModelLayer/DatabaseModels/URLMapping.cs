/*
 * Ties a URL to a content row: Type picks the kind of content and TypeId its key. The tests expect
 * Type 1 for blogs and Type 3 for case studies.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class URLMapping
    {
        [Key]
        public long URLMappingId { get; set; }
        public string Url { get; set; }
        public int Type { get; set; }
        public long TypeId { get; set; }
        public long ModifiedBy { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
