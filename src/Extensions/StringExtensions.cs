/*
 * String helpers for localized resource lookup and for conversion between compact digit timestamps
 * and DateTime, including local-to-UTC conversion.
 */
using System;
using JALLATIX.EIVS.CoreService.Services;
using System.Threading;

namespace JALLATIX.EIVS.CoreService.Extensions
{
    public static class StringExtensions
    {
        public static string FindResource(this string key)
        {
            return ResourcesService.FindLanguageResource(key);
        }

        /// <summary>
        /// Expects 17 digits, year through milliseconds. ParseExact gives an unspecified kind,
        /// which ToLocalTime treats as UTC.
        /// </summary>
        public static DateTime UtcToLocalTime(this string key)
        {
            return DateTime.ParseExact(key, "yyyyMMddHHmmssfff", Thread.CurrentThread.CurrentCulture).ToLocalTime();
        }

        public static string LocalTimeToUtcString(this string key)
        {
            return key.LocalTimeToUtcTime().ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// Accepts any format TryParse understands in the current culture and treats the result as
        /// local time. Unparseable text throws a plain Exception.
        /// </summary>
        public static DateTime LocalTimeToUtcTime(this string key)
        {
            DateTime localTime;
            if (DateTime.TryParse(key, out localTime))
            {
                return localTime.ToUniversalTime();
            }
            throw new Exception("datetime format error in LocalTimeToUTC");
        }

        /// <summary>
        /// Splits on '-' into start and end stamps that contain a literal T and Z. With no '-',
        /// both outputs stay default DateTime values, and any parts after the second are ignored.
        /// </summary>
        public static void ToStartEndTime(this string key, out DateTime starttime, out DateTime endtime)
        {
            starttime = new DateTime();
            endtime = new DateTime();
            var datafield = key.Split('-');
            if (datafield.Length > 1)
            {
                starttime = DateTime.ParseExact(datafield[0], "yyyyMMddTHHmmssZfff", Thread.CurrentThread.CurrentCulture);
                endtime = DateTime.ParseExact(datafield[1], "yyyyMMddTHHmmssZfff", Thread.CurrentThread.CurrentCulture);
            }
        }

        public static DateTime ToDateTime(this string key)
        {
            return DateTime.ParseExact(key, "yyyyMMddHHmmss", Thread.CurrentThread.CurrentCulture);
        }
    }
}
