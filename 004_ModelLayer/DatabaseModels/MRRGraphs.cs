using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRGraphs
    {
        [Key]
        public long MRRGraphId { get; set; }
        public MRRReports MRRReports { get; set; }
    }
}
