using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class SegmentDataType
    {
        [Key]
        public long SegmentDataTypeId { get; set; }
        public string SegmentDataName { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
