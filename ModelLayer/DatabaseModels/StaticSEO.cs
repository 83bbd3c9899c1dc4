/*
 * One page's search-engine settings, found by PageId: meta texts, a breadcrumb, a canonical URL
 * and two flags. Both dates start at the UTC time the object is built and IsValid starts true, so
 * a new row needs only these fields and the user ids.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class StaticSEO
    {
        [Key]
        public long StaticSEOId { get; set; }
        public long PageId { get; set; }
        public string MetaTitle { get; set; }
        public string MetaDescription { get; set; }
        public string MetaKeywords { get; set; }
        public string MetaTags { get; set; }
        public string BreadCrumb { get; set; }
        public string CanonicalUrl { get; set; }
        public bool IsFollow { get; set; }
        public bool IsIndex { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
