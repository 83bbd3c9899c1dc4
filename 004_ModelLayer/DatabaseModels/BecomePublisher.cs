using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class BecomePublisher
    {
        [Key]
        public long PublisherId { get; set; }
    }
}
