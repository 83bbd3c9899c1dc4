using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Events
    {
        [Key]
        public long EventsId { get; set; }
    }
}
