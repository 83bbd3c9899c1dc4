using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Redirection
    {
        [Key]
        public long RedirectionId { get; set; }
    }
}
