using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Insights
    {
        [Key]
        public long InsightID { get; set; }
        public string InsightTitle { get; set; }
    }
}
