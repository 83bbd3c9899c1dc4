/*
 * Defines a category row keyed by CategoryId, with name, icon and image references, a
 * website-visibility switch and a URL.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Category
    {
        [Key]
        public long CategoryId { get; set; }
        public string CategoryName { get; set; }
        /// <summary>
        /// ParentCategory is a plain long with no foreign-key attribute, so nothing here ties it to
        /// an existing category.
        /// </summary>
        public long ParentCategory { get; set; }
        /// <summary>
        /// IsActive and IsVisibleOnWebsite both start false on a new object; only IsValid defaults
        /// to true.
        /// </summary>
        public bool IsActive { get; set; }
        public bool IsVisibleOnWebsite { get; set; }
        public string CategoryIcon { get; set; }
        public string CategoryImage { get; set; }
        public string CardImage { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
        public string Url { get; set; }
    }
}
