using System.Resources;
using System.Threading.Tasks;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCaptureCommons.Services;
using Xamarin.Forms;

namespace LiveCapture
{
    /// <summary>Alerts, texts and the signed-in account for the screens that work on it.</summary>
    public static class Utils
    {
        public const string PLEASE_VALIDATE_YOUR_INPUT = "Please check your input";
        public const string CAPTION_REGISTRATION_FAILED = "Change failed";

        public static ResourceManager Resources { get; } = new ResourceManager("LiveCapture.Resx.UtilsResources", typeof(Utils).Assembly);

        /// <summary>True when the phone works alone, with its account kept on it and no server.</summary>
        public static bool IsSingleUserMode { get; set; }

        /// <summary>True while the app shows its demonstration, where failures are not reported.</summary>
        public static bool IsDemoMode { get; set; }

        public static string UrlServerAddress => LiveCapture.Domain.Constants.DEFAULT_REST_URL;

        private static UserSettings Settings => App.UnityContainer.Resolve<UserSettings>();

        public static Task ShowAlert(string message, string title = "LiveCapture")
        {
            return Application.Current.MainPage.DisplayAlert(title, message, "OK");
        }

        /// <summary>
        /// The signed-in account if the password is its own (checked with the server, or on the
        /// phone in single-user mode); otherwise an alert and null.
        /// </summary>
        public static async Task<LoggedInUser> GetLoggedInUser(string password)
        {
            var settings = Settings;
            if (IsSingleUserMode)
            {
                if (password == settings.LocalPassword) return new LoggedInUser { UserName = settings.CurrentUsername, PasswordHash = password };
            }
            else
            {
                try
                {
                    var user = await DoctorHelper.AuthenticateAsync(settings.CurrentUsername, password);
                    return new LoggedInUser { Id = user.Id, UserName = user.Username, PasswordHash = password };
                }
                catch (HttpWebException ex) when (HttpServicesHelper.IsUnauthorizedException(ex))
                {
                }
            }
            await ShowAlert(Resources.GetString("ErrorWrongPassword"), PLEASE_VALIDATE_YOUR_INPUT);
            return null;
        }

        public static void SetUserLogin(string userName) => Settings.CurrentUsername = userName;

        public static void SetUserPassword(string password) => Settings.LocalPassword = password;
    }

    /// <summary>The signed-in account with the credential the server accepts for it.</summary>
    public class LoggedInUser
    {
        public string Id { get; set; }
        public string UserName { get; set; }
        public string PasswordHash { get; set; }
    }
}
