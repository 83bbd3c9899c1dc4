/*
 * Holds a service entry with a title and banner image keyed by ServiceId; ParentService is a plain
 * long with no foreign-key attribute, so nothing here checks that it names a real service.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Services
    {
        [Key]
        public long ServiceId { get; set; }
        public string Title { get; set; }
        public long ParentService { get; set; }
        public string BannerImage { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
