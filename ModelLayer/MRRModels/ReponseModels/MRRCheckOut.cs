/*
 * Carries a cluster license mapping together with an MRRReports row for checkout.
 */
using ModelLayer.DatabaseModels;

namespace ModelLayer.MRRModels.ReponseModels
{
    public class MRRCheckOut
    {
        public MRRClusterLicenseMapping License { get; set; }
        public MRRReports MRRReports { get; set; }
    }
}
