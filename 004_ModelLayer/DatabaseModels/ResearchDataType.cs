using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ResearchDataType
    {
        [Key]
        public long ResearchDataTypeId { get; set; }
        public string ResearchDataTypeName { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
