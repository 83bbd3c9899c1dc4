/*
 * Links a report id to a research data type id, both plain longs without foreign-key attributes,
 * with IsValid starting true.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ReportResearchDataTypeMapping
    {
        [Key]
        public long ReportResearchDataTypeMappingId { get; set; }
        public long ReportId { get; set; }
        public long ResearchDataTypeId { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
