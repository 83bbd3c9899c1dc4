/*
 * Holds three entity lists for one page. None is initialized, so each stays null until a caller
 * fills it.
 */
using System.Collections.Generic;
using ModelLayer.DatabaseModels;

namespace ModelLayer.WebsiteViewModel
{
    // The website's home-page bundle.
    public class HomePageBinding
    {
        public List<Testimonial> Testimonials { get; set; }
        public List<Clients> Client { get; set; }
        public List<Insights> Insights { get; set; }
    }
}
