using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class MRRBillingInformations
    {
        [Key]
        public long MRRBillingInformationID { get; set; }
    }
}
