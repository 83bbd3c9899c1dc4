using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Clients
    {
        [Key]
        public long ClientID { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
