/*
 * Splits a platform culture string such as "en_US" into the .NET form "en-US", a language code and
 * a locale code.
 */
using System;

namespace LiveCapture.Utility
{
    public class PlatformCulture
    {
        public PlatformCulture(string platformCultureString)
        {
            // A null argument throws here.
            PlatformString = platformCultureString.Replace("_", "-"); // .NET expects dash, not underscore
            var dashIndex = PlatformString.IndexOf("-", StringComparison.Ordinal);
            // dashIndex > 0 rejects a leading dash, so "-US" is kept whole as the language code
            // with an empty locale.
            if (dashIndex > 0)
            {
                // Only the first two parts are used, e.g. "zh_Hans_CN" gives language "zh" and
                // locale "Hans".
                var parts = PlatformString.Split('-');
                LanguageCode = parts[0];
                LocaleCode = parts[1];
            }
            else
            {
                LanguageCode = PlatformString;
                LocaleCode = "";
            }
        }

        public string PlatformString { get; private set; }
        public string LanguageCode { get; private set; }
        public string LocaleCode { get; private set; }
    }
}
