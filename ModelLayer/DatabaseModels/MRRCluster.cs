/*
 * Defines a cluster keyed by ClusterId with a name and default and active flags; its
 * MRRClusterLicenseMapping list holds the license mappings whose ClusterId matches.
 */
using System;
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
        /// <summary>
        /// IsDefault and IsActive both start false on a new object.
        /// </summary>
        public bool IsDefault { get; set; }
        public bool IsActive { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
        /// <summary>
        /// The foreign-key attribute on the collection names ClusterId, the column on
        /// MRRClusterLicenseMapping that points back here.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("ClusterId")]
        public System.Collections.Generic.List<MRRClusterLicenseMapping> MRRClusterLicenseMapping { get; set; }
    }
}
