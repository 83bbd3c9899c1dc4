using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRClusterLicenseMapping
    {
        [Key]
        public long ClusterLicenseMappingID { get; set; }
    }
}
