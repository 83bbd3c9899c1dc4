using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class ContactUs
    {
        [Key]
        public long ContactUsID { get; set; }
    }
}
