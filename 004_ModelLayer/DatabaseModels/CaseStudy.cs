using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CaseStudy
    {
        [Key]
        public long CaseStudyID { get; set; }
    }
}
