/*
 * Carries text, status, language and category filters with paging and sort fields. OrderBy and
 * OrderDir have the form QueryableExtensions.OrderBy takes, a column name and 'asc' or 'desc', and
 * any other direction sorts ascending.
 */
namespace ModelLayer.RequestAndResponseModels.Request.ModelSearch
{
    // The filters of the admin's report list.
    public class ModelSearch
    {
        public string SearchText { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
        public string OrderBy { get; set; }
        public string OrderDir { get; set; }
        public int Status { get; set; }
        public long LanguageId { get; set; }
        public long CategoryId { get; set; }
        public string SelectedClusters { get; set; }
        public string DataAvailabilitySelectionFields { get; set; }
    }
}
