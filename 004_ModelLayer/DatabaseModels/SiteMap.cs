using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class SiteMap
    {
        [Key]
        public long SiteMapId { get; set; }
    }
}
