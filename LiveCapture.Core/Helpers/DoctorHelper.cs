using LiveCapture.Domain;
using LiveCapture.Network;
using System;
using System.Net;
using System.Threading.Tasks;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// The logged-in doctor or operator and the working group they act for. The windows that
    /// answer a login result and choose the group are in the desktop program's part of this class.
    /// </summary>
    public static partial class DoctorHelper
    {
        private const string CREDENTIALS_TARGET = "LiveCapture";

        public static User CurrentDoctor { get; private set; }

        public static UserGroup CurrentWorkingGroup { get; set; }

        public static bool KeepMeLoggedIn { get; set; }

        public static bool ChooseWorkingGroupAfter { get; set; }

        /// <summary>
        /// Gets a token for the credentials, keeps it for the calls that follow, and returns the
        /// user it belongs to. A refusal throws HttpWebException with its status.
        /// </summary>
        public static async Task<User> AuthenticateAsync(string username, string password)
        {
            var jwt = await HttpServices.Instance.PostObjectAsync<JwtResponse>("authenticate", new JwtRequest { Username = username, Password = password });
            HttpServices.Instance.Token = jwt.Token;
            return (await HttpServices.Instance.GetObjectAsync<HateoasUser>("user")).Principal;
        }

        /// <summary>
        /// Gets a token for the credentials, then the user; only doctors and operators may use the
        /// program. Kept credentials are saved only after a successful login.
        /// </summary>
        public static async Task<LoginResult> LoginAsync(string username, string password, bool keepMeLoggedIn)
        {
            Logger.Info("Enter");
            try
            {
                var user = await AuthenticateAsync(username, password);
                if (!user.IsDoctor && !user.IsOperator)
                {
                    HttpServices.Instance.Token = null;
                    return LoginResult.AccessDenied;
                }

                CurrentDoctor = user;
                if (keepMeLoggedIn)
                {
                    CredentialsHelper.SaveCredentials(CREDENTIALS_TARGET, username, password);
                }

                return LoginResult.Ok;
            }
            catch (HttpWebException ex) when (ex.HttpStatusCode == HttpStatusCode.Unauthorized)
            {
                return LoginResult.WrongCredentials;
            }
            catch (HttpWebException ex) when (ex.HttpStatusCode == HttpStatusCode.Forbidden)
            {
                return LoginResult.AccessDenied;
            }
            catch (Exception ex) when (!(ex is System.Security.Cryptography.CryptographicException))
            {
                Logger.Error(ex, "Login failed");
                return LoginResult.GenericError;
            }
        }

        /// <summary>
        /// Logs in again with the kept credentials; without any the result is WrongCredentials.
        /// </summary>
        public static async Task<LoginResult> AutoLoginAsync()
        {
            Logger.Info("Enter");
            if (!CredentialsHelper.TryReadCredentials(CREDENTIALS_TARGET, out string username, out string password))
            {
                return LoginResult.WrongCredentials;
            }

            KeepMeLoggedIn = true;
            return await LoginAsync(username, password, false);
        }

        /// <summary>
        /// Drops the session; removeCredentials also forgets the kept login, and
        /// removeWorkingGroup the chosen group.
        /// </summary>
        public static void Logout(bool removeCredentials, bool removeWorkingGroup)
        {
            Logger.Info("Enter");
            CurrentDoctor = null;
            HttpServices.Instance.Token = null;
            if (removeCredentials)
            {
                CredentialsHelper.RemoveCredentials(CREDENTIALS_TARGET);
            }

            if (removeWorkingGroup)
            {
                CurrentWorkingGroup = null;
            }
        }

        public static bool IsUnauthorized(Exception ex)
        {
            return HttpServicesHelper.IsUnauthorizedException(ex);
        }

        /// <summary>
        /// Whole years from the birth date to today.
        /// </summary>
        public static int CalculateAge(DateTime birthDate)
        {
            var today = DateTime.Today;
            var age = today.Year - birthDate.Year;
            if (birthDate.Date > today.AddYears(-age)) age--;
            return age;
        }
    }
}
