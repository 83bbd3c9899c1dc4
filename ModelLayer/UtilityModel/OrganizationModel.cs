/*
 * Nests its classes inside one outer class that has no members of its own, so callers name them as
 * OrganizationModel.SegmentModel and so on. ReportMapSegmentModel pairs a report id with its
 * heading-and-items segments and a text-value list. ReportSegmentModel instead carries
 * ReportSegmentationDataMapping rows with the title, and ReportDataBindingModel holds only the id
 * and title.
 */
using System.Collections.Generic;
using ModelLayer.DatabaseModels;

namespace ModelLayer.UtilityModel
{
    // The report pages' binding models.
    public class OrganizationModel
    {
        public class ReportDataBindingModel
        {
            public long ReportId { get; set; }
            public string ReportTitle { get; set; }
        }

        // A segment heading of a report's description and the items of the list under it.
        public class SegmentModel
        {
            public string Heading { get; set; }
            public string[] ListData { get; set; }
        }

        public class ReportMapSegmentModel
        {
            public long ReportId { get; set; }
            public List<SegmentModel> SegmentDataList { get; set; }
            public List<TextValueBindingModel> SegmentDataTypeList { get; set; }
        }

        public class ReportSegmentModel
        {
            public long ReportId { get; set; }
            public string ReportTitle { get; set; }
            public List<ReportSegmentationDataMapping> SegmentationDataValueList { get; set; }
        }
    }
}
