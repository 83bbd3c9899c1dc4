/*
 * A label, a long value and whether that option is selected; IsSelected starts false.
 */
namespace ModelLayer.UtilityModel
{
    public class TextValueWithSelectedBindingValue
    {
        public string Text { get; set; }
        public long Value { get; set; }
        public bool IsSelected { get; set; }
    }
}
