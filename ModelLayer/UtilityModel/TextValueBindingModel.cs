/*
 * A label paired with a long value, as ReportMapSegmentModel.SegmentDataTypeList holds.
 */
namespace ModelLayer.UtilityModel
{
    public class TextValueBindingModel
    {
        public string Text { get; set; }
        public long Value { get; set; }
    }
}
