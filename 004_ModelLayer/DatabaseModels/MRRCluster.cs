using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class MRRCluster
    {
        [Key]
        public long ClusterId { get; set; }
        public string ClusterName { get; set; }
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public bool IsValid { get; set; } = true;
        [ForeignKey("ClusterId")]
        public List<MRRClusterLicenseMapping> MRRClusterLicenseMapping { get; set; }
    }
}
