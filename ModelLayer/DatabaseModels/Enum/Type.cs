namespace ModelLayer.DatabaseModels.Enum
{
    // URLMapping.Type: which kind of page a URL belongs to (blogs write 1, reports 2, case studies 3).
    public enum Type
    {
        /// <summary>
        /// Only 4 is named, so casting 1, 2 or 3 gives unnamed values.
        /// </summary>
        PressRelease = 4
    }
}
