using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Testimonial
    {
        [Key]
        public long TestimonialId { get; set; }
    }
}
