/*
 * Holds a license title with an int Priority, keyed by LicenseId; MRRClusterLicenseMapping rows
 * reach it through their LicenseId foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class License
    {
        [Key]
        public long LicenseId { get; set; }
        public string Title { get; set; }
        public int Priority { get; set; }
        public long CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
