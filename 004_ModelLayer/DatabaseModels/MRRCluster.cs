using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRCluster
    {
        [Key]
        public long ClusterId { get; set; }
    }
}
