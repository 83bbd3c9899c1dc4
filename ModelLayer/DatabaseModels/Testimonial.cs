/*
 * A testimonial's name and image URL with the shared audit fields: creator and editor ids, dates
 * that default to the UTC time of creation, and IsValid starting true.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Testimonial
    {
        [Key]
        public long TestimonialId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
