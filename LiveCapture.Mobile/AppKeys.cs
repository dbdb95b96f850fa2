/*
 * Holds the string constants the app shares: navigation parameter keys, preference keys with the
 * values stored under them, and a small Translator that maps message keys to English text.
 * Preferences are kept as these exact strings, so renaming a constant leaves values saved under
 * the old text unread.
 */
using System.Collections.Generic;
using System.Globalization;

namespace LiveCapture
{
    /// <summary>
    /// Keys of the navigation parameters. A patient is handed on under "User" whichever screen
    /// sends it, so the search, profile and sign-up screens read what the others send.
    /// </summary>
    public static class NavigationParametersKeys
    {
        /// <summary>
        /// USER and PATIENT resolve to the same string, so code reading either key finds what was
        /// added under the other.
        /// </summary>
        public const string USER = AppConstants.User;
        public const string PATIENT = AppConstants.User;
        public const string PARAM_CITY_TYPE = "CityType";
        public const string IS_FIRST = "IsFirst";
    }

    /// <summary>Keys and values of the stored preferences.</summary>
    public static class AppConstants
    {
        public const string User = "User";

        public const string Yes = "yes";
        public const string No = "no";
        public const string EcgType = "ecgType";
        public const string Conventional = "conventional";
        public const string Three = "three";
        public const string ShowRealTimeEcg = "showRealTimeEcg";
        public const string ShowInitialEcgWarning = "showInitialEcgWarning";
        public const string WeightScaleType = "weightScaleType";
        public const string Bluetooth = "bluetooth";
        public const string Manual = "manual";
        public const string Language = "language";
        public const string English = "en";
        public const string German = "de";
        public const string PreferredTemperatureUnit = "preferredTemperatureUnit";
        public const string Celsius = "celsius";
        public const string Fahrenheit = "fahrenheit";
        public const string PreferredGlucoseAndCholesterolUnit = "preferredGlucoseAndCholesterolUnit";
        public const string PreferredGlucoseAndCholesterolConversion = "preferredGlucoseAndCholesterolConversion";
        public const string MilligramPerDecilitre = "mg/dL";
        public const string KilogramPerLitre = "kg/L";
        public const string MmolPerLitre = "mmol/L";
        public const string ToOtherUnit = "toOtherUnit";
        public const string ToMgPerdL = "toMgPerdL";
        public const string PreferredWeightUnit = "preferredWeightUnit";
        public const string Kilogram = "kg";
        public const string Lbs = "lbs";
        public const string BloodPreferredType = "bloodPreferredType";
        public const string MillimeterOfMercury = "mmHg";
        public const string KilopascalPreference = "kPa";

        /// <summary>
        /// These cultures are built once from the same "en" and "de" codes that are stored under
        /// Language.
        /// </summary>
        public static readonly CultureInfo DefaultLanguageCulture = new CultureInfo(English);
        public static readonly CultureInfo GermanLanguageCulture = new CultureInfo(German);
    }

    /// <summary>The texts the view models show under a key; an unknown key shows itself.</summary>
    public class Translator
    {
        public static Translator Instance { get; } = new Translator();

        /// <summary>
        /// Keys are matched exactly and case-sensitively, as the default dictionary comparer does.
        /// </summary>
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>
        {
            ["activity_searchpatient_not_run"] = "The search could not be run.",
            ["activity_searchpatient_server_inaccessible"] = "The server cannot be reached.",
            ["activity_searchpattient_notfound"] = "No patient has this tax code. Do you want to add one?",
            ["cancel"] = "Cancel",
            ["error"] = "Error",
            ["error_create_patient_already_exists"] = "A patient with this tax code already exists.",
            ["error_create_patient_sign_up_invalid_tax_code"] = "The tax code is not valid.",
            ["error_deleting_device"] = "The device could not be removed.",
            ["error_request"] = "Request failed",
            ["generic_error"] = "Something went wrong; please sign in again.",
            ["user_add"] = "Add patient",
        };

        /// <summary>
        /// A key that is not in the table comes back unchanged, so Translate("ok") returns "ok" and
        /// the screen shows the raw key instead of failing.
        /// </summary>
        public string Translate(string key) => texts.TryGetValue(key, out var text) ? text : key;
    }
}
