using System;

namespace LiveCapture.Helpers
{
    class DateHelper
    {
        /// <summary>
        /// Treats the time of day as a local time on the second day of year 1, shifts it by the
        /// local UTC offset and keeps the time of day, so an early time becomes the previous
        /// evening's.
        /// </summary>
        public static TimeSpan LocalTimeToUtcTime(TimeSpan localTime)
        {
            DateTime time = new DateTime(localTime.Ticks).AddDays(1);
            return new TimeSpan(time.ToUniversalTime().Ticks % TimeSpan.TicksPerDay);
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
