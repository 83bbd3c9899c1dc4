/*
 * Holds a client's name and image reference keyed by ClientID; CategoryClientMappings rows refer
 * to it through their ClientId foreign key.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class Clients
    {
        [Key]
        public long ClientID { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public long CreatedBy { get; set; }
        /// <summary>
        /// Audit dates start at UTC creation time.
        /// </summary>
        public DateTime CreatedDate { get; set; } = DateTime.UtcNow;
        public long ModifiedBy { get; set; }
        public DateTime ModifiedDate { get; set; } = DateTime.UtcNow;
        public bool IsValid { get; set; } = true;
    }
}
