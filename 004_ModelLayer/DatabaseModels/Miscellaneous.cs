using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Miscellaneous
    {
        [Key]
        public long MiscId { get; set; }
    }
}
