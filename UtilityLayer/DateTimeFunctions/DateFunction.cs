/*
 * Turns UTC DateTime values into display strings by adding a fixed five hours thirty minutes and
 * applying a format pattern, and describes how long ago a date was relative to the current UTC
 * time. It also labels the current UTC quarter and parses a separated year-month-day string. All
 * methods are static and read only their arguments and the system clock.
 */
using System;

namespace UtilityLayer.DateTimeFunctions
{
    public static class DateFunction
    {
        public static string ConvertUtcToIstStandardFormatWithTime(DateTime dtInputDate)
        {
            // The offset is added with no time zone or daylight lookup, so the input must already
            // be UTC; for example 18:45 UTC becomes 00:15 on the next day.
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            // hh is a 12-hour clock and tt the AM/PM marker, so 00:15 prints as 12:15 AM.
            return dtOutputDate.ToString("dd-MM-yyyy hh:mm tt");
        }

        public static string ConvertUtcToIstStandardFormatWithoutTime(DateTime dtInputDate)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString("dd-MM-yyyy");
        }

        public static string ConvertUtcToIstStandardFormatMonthWithTime(DateTime dtInputDate)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString("dd MMM yyyy hh:mm tt");
        }

        public static string ConvertUtcToIstStandardFormatMonthWithoutTime(DateTime dtInputDate)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString("dd MMM yyyy");
        }


        public static string ConvertUtcToIstStandardFormatDayMonthWithTime(DateTime dtInputDate)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString("dddd, dd MMM yyyy hh:mm tt");
        }

        public static string ConvertUtcToIstStandardFormatDayMonthWithoutTime(DateTime dtInputDate)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString("dddd, dd MMM yyyy");
        }

        /// <summary>
        /// Format goes to DateTime.ToString unchanged, so an invalid pattern throws
        /// FormatException.
        /// </summary>
        public static string ConvertUtcToIstWithFormat(DateTime dtInputDate, string Format)
        {
            var dtOutputDate = dtInputDate.AddHours(5);
            dtOutputDate = dtOutputDate.AddMinutes(30);
            return dtOutputDate.ToString(Format);
        }

        public static string Quator()
        {
            // Each three-month block maps to one quarter with the UTC year appended; month 8 gives
            // "Q3 " followed by the year.
            if (DateTime.UtcNow.Month >= 1 && DateTime.UtcNow.Month <= 3)
            {
                return string.Format("Q1 {0}", DateTime.UtcNow.Year);
            }
            else if (DateTime.UtcNow.Month >= 4 && DateTime.UtcNow.Month <= 6)
            {
                return string.Format("Q2 {0}", DateTime.UtcNow.Year);
            }
            else if (DateTime.UtcNow.Month >= 7 && DateTime.UtcNow.Month <= 9)
            {
                return string.Format("Q3 {0}", DateTime.UtcNow.Year);
            }
            else
            {
                return string.Format("Q4 {0}", DateTime.UtcNow.Year);
            }

        }


        public static DateTime ConvertStringToDateTime(string Date)
        {
            // A slash is checked before a hyphen, and the parts are read as year, month, day; too
            // few parts, non-numeric parts or an impossible date throw.
            if (Date.Contains('/'))
            {
                var ints = Array.ConvertAll(Date.Split('/'), int.Parse);
                return new DateTime(ints[0], ints[1], ints[2]);
            }
            else if (Date.Contains('-'))
            {
                var ints = Array.ConvertAll(Date.Split('-'), int.Parse);
                return new DateTime(ints[0], ints[1], ints[2]);
            }
            else
            {
                // Input with neither separator gives midnight of the current UTC date instead of
                // an error.
                return DateTime.UtcNow.Date;
            }
        }

        public static string ConvertDatetoRelativeTime(DateTime CompareDate)
        {
            DateTime TodayDate = DateTime.UtcNow;


            // The buckets below test total seconds, but the text uses the matching TimeSpan
            // component.
            TimeSpan difference = new TimeSpan(TodayDate.Ticks - CompareDate.Ticks);
            double delta = Math.Abs(difference.TotalSeconds);

            if (delta < 1 * 60)
            {
                return difference.Seconds == 1 ? "one second ago" : difference.Seconds + " seconds ago";
            }
            if (delta < 2 * 60)
            {
                return "a minute ago";
            }
            if (delta < 45 * 60)
            {
                return difference.Minutes + " minutes ago";
            }
            if (delta < 90 * 60)
            {
                return "an hour ago";
            }
            if (delta < 24 * 60 * 60)
            {
                // A date 3 hours 20 minutes old has a delta of 12000 seconds, which is past 90
                // minutes, so this returns "3 hours ago".
                return difference.Hours + " hours ago";
            }
            if (delta < 30 * 24 * 60 * 60)
            {
                return difference.Days + " days ago";
            }
            if (delta < 12 * 30 * 24 * 60 * 60)
            {
                // Months count as 30 days; a 75-day gap gives floor(75/30) = 2, "2 months ago".
                int months = Convert.ToInt32(Math.Floor((double)difference.Days / 30));
                return months > 1 ? months + " months ago" : "one month ago";
            }

            // Years count as 365 days while this branch starts at 360 days, so any gap from 360 to
            // 729 days floors to 0 or 1 and reads "one year ago".
            int years = Convert.ToInt32(Math.Floor((double)difference.Days / 365));
            return years > 1 ? years + " years ago" : "one year ago";
        }

        /// <summary>
        /// Uses the same first four buckets as ConvertDatetoRelativeTime, then from 90 minutes on
        /// returns a full timestamp.
        /// </summary>
        public static string ConvertDatetoRelativeDateTime(DateTime CompareDate)
        {
            TimeSpan difference = new TimeSpan(DateTime.UtcNow.Ticks - CompareDate.Ticks);
            double delta = Math.Abs(difference.TotalSeconds);

            if (delta < 1 * 60)
            {
                return difference.Seconds == 1 ? "one second ago" : difference.Seconds + " seconds ago";
            }
            if (delta < 2 * 60)
            {
                return "a minute ago";
            }
            if (delta < 45 * 60)
            {
                return difference.Minutes + " minutes ago";
            }
            if (delta < 90 * 60)
            {
                return "an hour ago";
            }

            // CompareDate is formatted as given, without the five hours thirty minutes the other
            // converters add.
            return CompareDate.ToString("hh:mm tt MMM dd, yyyy");
        }
    }
}
