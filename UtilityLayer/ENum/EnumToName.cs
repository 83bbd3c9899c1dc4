/*
 * Maps stored integer codes to readable labels: industries through the IndustryType enum, and
 * request types straight from their numbers.
 */
using UtilityLayer.ENum.Constants;

namespace UtilityLayer.ENum
{
    // Display names of the enum values the website shows.
    public static class EnumToName
    {
        public static string GetIndustryName(int industry)
        {
            // Casting any int to the enum succeeds, so a value outside 1 to 8, such as 0 or 9,
            // reaches the default branch and gives an empty string rather than an error.
            switch ((IndustryType)industry)
            {
                case IndustryType.Healthcare: return "Healthcare";
                case IndustryType.InformationTechnology: return "Information Technology";
                case IndustryType.EnergyAndPower: return "Energy & Power";
                case IndustryType.ChemicalsAndMaterials: return "Chemicals & Materials";
                case IndustryType.Automotive: return "Automotive";
                case IndustryType.FoodAndBeverages: return "Food & Beverages";
                case IndustryType.ConsumerGoods: return "Consumer Goods";
                case IndustryType.AerospaceAndDefense: return "Aerospace & Defense";
                default: return string.Empty;
            }
        }

        // The name of a website request's type (RequestSample.TypeId); 7 is an enquiry about an insight.
        public static string GetRequestTypeType(int RequestType)
        {
            switch (RequestType)
            {
                case 1: return "Sample Request";
                case 2: return "Enquiry Before Buying";
                case 3: return "Discount Request";
                case 4: return "Customization Request";
                case 5: return "Request to Speak to an Analyst";
                case 6: return "Table of Contents Request";
                case 7: return "Insight Enquiry";
                // Unknown codes, such as 0 or 8, fall back to a general label instead of an empty
                // string, unlike GetIndustryName.
                default: return "Enquiry";
            }
        }
    }
}
