/*
 * Follows one Excel import log through its life. The file entry is created first, then an item
 * detail is attached to it by ExcelId, and finally an update records the totals and the completion
 * time.
 */
using System.Threading.Tasks;

namespace MRR_CMS_API.Tests
{
    public class ExcelLogTests : IClassFixture<ApiFactory>
    {
        private readonly ApiFactory api;
        private readonly long user;
        public ExcelLogTests(ApiFactory api)
        {
            this.api = api;
            user = api.AddUser();
        }

        [Fact]
        public async Task ImportIsLoggedPerFileAndItemWithFinalCounts()
        {
            var log = (await api.Post($"/api/ExcelLog/Add?name=batch-07.xlsx&registrationId={user}")).DataOf();
            Assert.Equal("batch-07.xlsx", (string)log["ExcelName"]);
            var detail = (await api.Post($"/api/ExcelLog/AddDetailLog?ExcelId={log["ExcelId"]}&ItemName=Solar&ItemCode=R-1&Remark=Skipped")).DataOf();
            // The detail's ExcelLogId must equal the parent log's ExcelId.
            Assert.Equal((long)log["ExcelId"], (long)detail["ExcelLogId"]);
            Assert.Equal("Skipped", (string)detail["Remark"]);

            // The counts add up (1 skipped plus 4 inserted makes 5), but the asserts only check
            // that each value is stored as sent. CompleteDate is read back as UploadCompleteDate.
            var done = (await api.Post($"/api/ExcelLog/Update?ExcelId={log["ExcelId"]}&ExcelTotalRecords=5&RecordsSkipped=1&RecordsInserted=4&CompleteDate=2026-12-10T15:00:00")).DataOf();
            Assert.Equal(5, (int)done["ExcelTotalRecords"]);
            Assert.Equal(1, (int)done["RecordsSkipped"]);
            Assert.Equal(4, (int)done["RecordsInserted"]);
            Assert.Equal(new System.DateTime(2026, 12, 10, 15, 0, 0), (System.DateTime)done["UploadCompleteDate"]);
        }
    }
}
