/*
 * Entity for an add-on category row keyed by AddOnCategoryID. Its dates default to the object's
 * creation time in UTC and IsValid starts true, so a JSON body that omits them keeps these values.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class AddOnCategories
    {
        [Key]
        public long AddOnCategoryID { get; set; }
        public string AddOnCategoryTitle { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
