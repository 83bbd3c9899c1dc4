using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Images
    {
        [Key]
        public long ImageID { get; set; }
    }
}
