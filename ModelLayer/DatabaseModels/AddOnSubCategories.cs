/*
 * Entity for an add-on item with price and file URL, linked to its AddOnCategories row through
 * AddOnCategoryID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class AddOnSubCategories
    {
        [Key]
        public long AddOnSubCategoryID { get; set; }
        public long AddOnCategoryID { get; set; }
        /// <summary>
        /// The attribute ties this navigation to AddOnCategoryID. Because that key is a
        /// non-nullable long, EF requires every row to have an existing category, and the
        /// navigation stays null unless it is loaded.
        /// </summary>
        [ForeignKey("AddOnCategoryID")]
        public AddOnCategories AddOnCategories { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public decimal Price { get; set; }
        public string FileUrl { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
