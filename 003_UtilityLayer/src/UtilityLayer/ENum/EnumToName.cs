namespace UtilityLayer.ENum
{
    public static class EnumToName
    {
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
                default: return "Enquiry";
            }
        }
    }
}
