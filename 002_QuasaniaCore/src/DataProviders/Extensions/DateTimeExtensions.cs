/*
 * Adds an extension that turns a DateTime into whole milliseconds since the Unix epoch, dropping
 * any sub-millisecond fraction.
 */
using System;

namespace Quasania.Core.DataProviders.Extensions
{
    public static class DateTimeExtensions
    {
        public static long ConvertToUnixTime(this DateTime datetime)
        {
            DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (long)(datetime - sTime).TotalMilliseconds;
        }
    }
}
