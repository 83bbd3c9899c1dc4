namespace UtilityLayer.ENum.Constants
{
    // The industries news items are filed under (News.Industry).
    public enum IndustryType
    {
        /// <summary>
        /// Numbering starts at 1, so 0, the int default of News.Industry, matches no industry.
        /// </summary>
        Healthcare = 1,
        InformationTechnology = 2,
        EnergyAndPower = 3,
        ChemicalsAndMaterials = 4,
        Automotive = 5,
        FoodAndBeverages = 6,
        ConsumerGoods = 7,
        AerospaceAndDefense = 8
    }
}
