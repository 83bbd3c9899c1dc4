/*
 * Checks the date helpers: UTC-to-IST formatting with and without time, parsing with slash or dash
 * separators, and relative-time text.
 */
using System;
using UtilityLayer.DateTimeFunctions;

namespace MRR_CMS_API.Tests
{
    public class DateFunctionTests
    {
        [Fact]
        public void ConvertsUtcToIstAndParsesDates()
        {
            var utc = new DateTime(2026, 3, 31, 20, 0, 0);
            // IST is UTC plus 5:30, so 20:00 UTC on the last day of a month becomes 01:30 AM on
            // the first of the next, which moves both the day and the month.
            Assert.Equal("01-04-2026 01:30 AM", DateFunction.ConvertUtcToIstStandardFormatWithTime(utc));
            Assert.Equal("Wednesday, 01 Apr 2026", DateFunction.ConvertUtcToIstStandardFormatDayMonthWithoutTime(utc));
            Assert.Equal(new DateTime(2026, 5, 7), DateFunction.ConvertStringToDateTime("2026/05/07"));
            Assert.Equal(new DateTime(2026, 5, 7), DateFunction.ConvertStringToDateTime("2026-05-07"));
            // 70 minutes back still reads as an hour ago, not as 70 minutes.
            Assert.Equal("an hour ago", DateFunction.ConvertDatetoRelativeTime(DateTime.UtcNow.AddMinutes(-70)));
            Assert.Equal("3 days ago", DateFunction.ConvertDatetoRelativeTime(DateTime.UtcNow.AddDays(-3)));
        }
    }
}
