/*
 * Joins a press release to a category: CategoryId is the foreign key to Category, while
 * PressReleaseId has no foreign-key attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class PressReleaseCategoryMapping
    {
        [Key]
        public long PressReleaseCategoryMappingId { get; set; }
        public long PressReleaseId { get; set; }
        public long CategoryId { get; set; }
        [ForeignKey("CategoryId")]
        public Category Category { get; set; }
    }
}
