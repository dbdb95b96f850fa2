/*
 * Reads and writes single keys in INI files through IniParser, parsing the whole file again on
 * every call.
 */
using IniParser;

namespace LiveCapture.Helpers
{
    public static class IniConfigHelper
    {
        /// <summary>
        /// ReadFile needs an existing file. The whole parsed content is written back with this one
        /// value changed, and the value is also logged at debug level.
        /// </summary>
        public static void WriteValue(string filePath, string section, string key, string value)
        {
            Logger.Info("Enter");
            Logger.Debug(string.Format("FilePath: {0}, Section: {1}, Key: {2}, Value: {3}", filePath, section, key, value));

            var parser = new FileIniDataParser();
            var data = parser.ReadFile(filePath);

            data[section][key] = value;

            parser.WriteFile(filePath, data, null);
        }

        /// <summary>
        /// Returns the stored string only when both the section and the key exist; otherwise it
        /// returns defaultValue, which is null when omitted.
        /// </summary>
        public static string ReadValue(string filePath, string section, string key, string defaultValue = null)
        {
            Logger.Info("Enter");
            Logger.Debug("FilePath: {0}, Section: {1}, Key: {2}", filePath, section, key);

            var parser = new FileIniDataParser();
            var data = parser.ReadFile(filePath);

            if (data.Sections.ContainsSection(section) && data[section].ContainsKey(key))
            {
                Logger.Debug("Value readed: {0}", data[section][key]);
                return data[section][key];
            }

            Logger.Debug("Return default value!");
            return defaultValue;
        }
    }
}
