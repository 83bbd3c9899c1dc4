using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class AddOnSubCategories
    {
        [Key]
        public long AddOnSubCategoryID { get; set; }
    }
}
