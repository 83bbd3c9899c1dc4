namespace BusinessLayer.Common
{
    // Names of the stored procedures (PostgreSQL functions, DataLayer/Sql/) the services call.
    public static class StoreProcedures
    {
        public const string MRR_RuleGetMRRReportsList = "MRR_RuleGetMRRReportsList";
    }

    public static class Alerts
    {
        public const string NoDataFound = "No data found.";
    }
}
