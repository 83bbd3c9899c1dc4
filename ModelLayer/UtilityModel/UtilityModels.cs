/*
 * Holds PaymentModeEnum, whose one member CreditCard is 1; the default value 0 has no name.
 */
namespace ModelLayer.UtilityModel
{
    public static class UtilityModels
    {
        public enum PaymentModeEnum
        {
            CreditCard = 1
        }
    }
}
