using System;

namespace LiveCapture.Helpers
{
    class DateHelper
    {
        /// <summary>
        /// Treats the time of day as a local time on the first day of year 1 and shifts it by the
        /// local UTC offset.
        /// </summary>
        public static TimeSpan LocalTimeToUtcTime(TimeSpan localTime)
        {
            DateTime time = new DateTime(localTime.Ticks);
            return new TimeSpan(time.ToUniversalTime().Ticks);
        }

        /// <summary>
        /// Example: 90 minutes at UTC+1 gives 00:30.
        /// </summary>
        public static TimeSpan MinutesToUtcTime(int minutes)
        {
            return LocalTimeToUtcTime(TimeSpan.FromMinutes(minutes));
        }
    }
}
