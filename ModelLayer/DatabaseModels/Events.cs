/*
 * Describes an event listing keyed by EventsId, with a title, URL and banner image.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Events
    {
        [Key]
        public long EventsId { get; set; }
        public string Title { get; set; }
        public string EventsUrl { get; set; }
        public string BannerImage { get; set; }
        /// <summary>
        /// IsActive starts false and IsValid true, so a new event is valid but inactive until
        /// IsActive is set.
        /// </summary>
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
