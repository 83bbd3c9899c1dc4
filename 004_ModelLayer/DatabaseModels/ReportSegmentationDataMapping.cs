using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ReportSegmentationDataMapping
    {
        [Key]
        public long ReportSegmentationDataMappingId { get; set; }
    }
}
