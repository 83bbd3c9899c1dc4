/*
 * Stores an FAQ entry keyed by PCRFaqId, with a heading and content plus placeholder versions of
 * both.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Faqs
    {
        [Key]
        public long PCRFaqId { get; set; }
        public string FaqHeading { get; set; }
        public string FaqContent { get; set; }
        public string PlaceholderFaqHeading { get; set; }
        public string PlaceholderFaqContent { get; set; }
        /// <summary>
        /// ContentId and TypeId are plain numbers with no foreign-key attribute, so this class
        /// alone does not say which table ContentId points into.
        /// </summary>
        public long ContentId { get; set; }
        public int TypeId { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
