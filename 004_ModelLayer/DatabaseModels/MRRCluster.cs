using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRCluster
    {
        [Key]
        public long ClusterId { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ClusterId")]
        public System.Collections.Generic.List<MRRClusterLicenseMapping> MRRClusterLicenseMapping { get; set; }
    }
}
