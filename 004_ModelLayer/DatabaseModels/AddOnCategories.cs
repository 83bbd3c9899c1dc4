using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class AddOnCategories
    {
        [Key]
        public long AddOnCategoryID { get; set; }
    }
}
