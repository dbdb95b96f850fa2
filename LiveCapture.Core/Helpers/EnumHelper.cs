/*
 * Lists every value of an enum type with a display text taken by reflection from that member's
 * Description attribute, or from the member name when there is none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace LiveCapture.Helpers
{
    /// <summary>An enum value with the text of its Description attribute (its name when it has none).</summary>
    public class ValueDescription
    {
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public static class EnumHelper
    {
        public static IEnumerable<ValueDescription> GetAllValuesAndDescriptions(Type enumType)
        {
            // The result is turned into a list at once, so reflection runs only during the call;
            // for members A with [Description("Alpha")] and B with none, it gives (A, "Alpha") and
            // (B, "B").
            return Enum.GetValues(enumType).Cast<object>().Select(value => new ValueDescription
            {
                Value = value,
                Description = (enumType.GetField(value.ToString())
                    .GetCustomAttributes(typeof(DescriptionAttribute), false)
                    .FirstOrDefault() as DescriptionAttribute)?.Description ?? value.ToString()
            }).ToList();
        }
    }
}
