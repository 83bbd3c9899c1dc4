using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class BannerImages
    {
        [Key]
        public long BannerImageID { get; set; }
    }
}
