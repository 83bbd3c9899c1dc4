using UtilityLayer.ENum.Constants;

namespace UtilityLayer.ENum
{
    // Display names of the enum values the website shows.
    public static class EnumToName
    {
        public static string GetIndustryName(int industry)
        {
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
    }
}
