using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class RequestSample
    {
        [Key]
        public long RequestId { get; set; }
    }
}
