namespace ModelLayer.WebsiteModel
{
    // A pricing report's title for the website's pricing list.
    public class PricingReportTilteModel
    {
        public long Id { get; set; }
        public string Url { get; set; }
        public string Title { get; set; }
    }
}
