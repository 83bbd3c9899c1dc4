/*
 * Pairs a cluster with a license and a price for that pair; LicenseId is the foreign key to
 * License, while the owning MRRCluster list supplies the ClusterId link.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class MRRClusterLicenseMapping
    {
        [Key]
        public long ClusterLicenseMappingID { get; set; }
        public long ClusterId { get; set; }
        public long LicenseId { get; set; }
        [ForeignKey("LicenseId")]
        public License License { get; set; }
        public decimal ClusterPrice { get; set; }
    }
}
