using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    // The add-on sub-categories mapped to a license (MRRLicenseServices.AddOnMappingList / MappingOfAddonAndLicense).
    public class LicenseNew
    {
        [Key]
        public long LicenseNewId { get; set; }
        /// <summary>
        /// No foreign keys are declared, and nothing here prevents duplicate
        /// LicenseId/AddOnSubCategoryID pairs.
        /// </summary>
        public long LicenseId { get; set; }
        public long AddOnSubCategoryID { get; set; }
    }
}
