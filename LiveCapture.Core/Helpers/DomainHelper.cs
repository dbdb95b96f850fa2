using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Globalization;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// JSON date formats of the domain classes.
    /// </summary>
    public static class DomainHelper
    {
        /// <summary>
        /// A date without time, written as yyyy-MM-dd.
        /// </summary>
        public class DateConverter : IsoDateTimeConverter
        {
            public DateConverter()
            {
                DateTimeFormat = "yyyy-MM-dd";
            }
        }
    }

    /// <summary>
    /// A point in time, written in UTC and read back as local time.
    /// </summary>
    public class UtcDateTimeConverter : IsoDateTimeConverter
    {
        public UtcDateTimeConverter()
        {
            DateTimeStyles = DateTimeStyles.AdjustToUniversal;
            DateTimeFormat = "yyyy-MM-dd'T'HH:mm:ss.fff'Z'";
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJson(writer, value is DateTime date ? date.ToUniversalTime() : value, serializer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var value = base.ReadJson(reader, objectType, existingValue, serializer);
            return value is DateTime date ? DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime() : value;
        }
    }
}
