using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Clients
    {
        [Key]
        public long ClientID { get; set; }
    }
}
