using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ReportResearchDataTypeMapping
    {
        [Key]
        public long ReportResearchDataTypeMappingId { get; set; }
    }
}
