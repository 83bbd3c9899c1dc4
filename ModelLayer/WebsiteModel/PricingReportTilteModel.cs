/*
 * Carries a report's id, its URL and its title together.
 */
namespace ModelLayer.WebsiteModel
{
    public class PricingReportTilteModel
    {
        public long Id { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
    }
}
