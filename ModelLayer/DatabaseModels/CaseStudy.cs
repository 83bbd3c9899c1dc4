/*
 * Stores a case study keyed by CaseStudyID, with its title, URL, card image and PDF file
 * references as strings.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CaseStudy
    {
        [Key]
        public long CaseStudyID { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string CardImage { get; set; }
        public string PdfFile { get; set; }
        /// <summary>
        /// IsActive has no initializer and so starts false, unlike IsValid, which starts true.
        /// </summary>
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
