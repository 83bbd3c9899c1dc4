/*
 * Holds a country name row keyed by CountryListId, with IsValid starting true.
 */
using System.ComponentModel.DataAnnotations;

namespace ModelLayer.DatabaseModels
{
    public class CountryList
    {
        [Key]
        public long CountryListId { get; set; }
        public string CountryName { get; set; }
        public bool IsValid { get; set; } = true;
    }
}
