using System;

namespace LiveCapture.Vendor.Beneware.Abpm
{
    /// <summary>
    /// Summary values of a 24-hour ambulatory blood pressure recording. The day/night fields
    /// describe the window with the largest difference between day and night averages: its start,
    /// end, length in minutes and the difference itself.
    /// </summary>
    public struct BeneBPSummary
    {
        public float assi;                          //Ambulatory Blood Pressure Variability (ambulatory stiffness index)  through 24-h ABPM 
        public int nDayNightok;                     //Number of successful measurements at night

        /// <summary>
        /// Per their comments, only the hour and minute of these DateTime values carry meaning.
        /// </summary>
        public DateTime nMaxDayNightTime;           //The time of maximum difference between day and night average blood pressure (hour: minute)
        public DateTime nStartDayNightTime;         //The starting point of the day with the maximum difference between average blood pressure at night and average blood pressure at day (hour: minute)
        public DateTime nEndDayNightTime;           //The ending point of the day with the maximum difference between average blood pressure at night and average blood pressure at day (hour: minute)

        public int nLastDayNightTime;               //Number of minutes of the day with the largest difference between day and night average blood press
        public double nMaxDayNightBP;               //Maximum day and night average blood pressure difference at that time
        /// <summary>
        /// The surge is the minute-level morning maximum minus minimum SBP. For example, 150 and
        /// 120 give 30.
        /// </summary>
        public int nMorningSurgeBP;                 //Morning blood pressure max SBP-min SBP (minute level)
        public int nMorningSBP;                     //Morning Blood Pressure SBP
        public int nMorningDBP;                     //Morning blood pressure DBP
    };
}
