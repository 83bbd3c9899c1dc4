using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Unsubscribe
    {
        [Key]
        public long UnsubscribeId { get; set; }
    }
}
