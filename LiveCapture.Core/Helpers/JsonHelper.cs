/*
 * Serializes and deserializes with Newtonsoft.Json under one shared setting that drops null
 * values.
 */
using Newtonsoft.Json;

namespace LiveCapture.Helpers
{
    public static class JsonHelper
    {
        /// <summary>
        /// Null properties are left out of the JSON that is written, and JSON nulls are skipped on
        /// reading, so the target properties keep their defaults.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
