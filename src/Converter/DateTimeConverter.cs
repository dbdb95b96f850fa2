using System;
using System.Globalization;
using System.Windows.Data;

namespace LiveCapture.Converter
{
    public class DateTimeConverter : IValueConverter
    {
        /// <summary>
        /// Convert from DateTime to string
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date)
            {
                // Shows the date with no leading zeros, e.g. 5/3/2024. Any value that is not a
                // DateTime shows as an empty string.
                return date.ToString("d/M/yyyy");
            }
            return string.Empty;
        }

        /// <summary>
        /// Convert from string to DateTime
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string stringValue)
            {
                // Takes one- or two-digit day and month, so both the short form that Convert
                // produces, such as 5/3/2024, and 05/03/2024 are accepted.
                return DateTime.ParseExact(stringValue, "d/M/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }
            return null;
        }
    }
}
