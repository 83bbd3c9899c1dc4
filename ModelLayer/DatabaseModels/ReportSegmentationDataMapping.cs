/*
 * Links a report to a segment data type, with SegmentDataTypeId as the foreign key to
 * SegmentDataType.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class ReportSegmentationDataMapping
    {
        [Key]
        public long ReportSegmentationDataMappingId { get; set; }
        /// <summary>
        /// ReportId has no foreign-key attribute.
        /// </summary>
        public long ReportId { get; set; }
        public long SegmentDataTypeId { get; set; }
        [ForeignKey("SegmentDataTypeId")]
        public SegmentDataType SegmentDataType { get; set; }
        /// <summary>
        /// Type is a free-text string with no enum tied to it.
        /// </summary>
        public string Type { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
