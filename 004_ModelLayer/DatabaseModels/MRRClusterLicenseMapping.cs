using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRClusterLicenseMapping
    {
        [Key]
        public long ClusterLicenseMappingID { get; set; }
        public decimal ClusterPrice { get; set; }
        public long LicenseId { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("LicenseId")]
        public License License { get; set; }
    }
}
