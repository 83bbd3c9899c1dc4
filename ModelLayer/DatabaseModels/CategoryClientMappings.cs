/*
 * Links a category id to a client; ClientId is the foreign key behind the Clients navigation
 * property, while CategoryId carries no such attribute.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelLayer.DatabaseModels
{
    public class CategoryClientMappings
    {
        [Key]
        public long CategoryClientMappingId { get; set; }
        public long CategoryId { get; set; }
        public long ClientId { get; set; }
        [ForeignKey("ClientId")]
        public Clients Clients { get; set; }
    }
}
