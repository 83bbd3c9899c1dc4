/*
 * A news item with a title, a link, an images string and IsActive, which starts false because it
 * has no initializer. Both dates default to the UTC time of creation, and IsValid defaults to
 * true.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class TallazoNews
    {
        [Key]
        public long TallazoNewsId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Images { get; set; }
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
