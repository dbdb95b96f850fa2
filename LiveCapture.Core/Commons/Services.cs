using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCaptureCommons.API.Errors.HttpErrors;
using LiveCaptureCommons.API.Errors.ServiceErrors;
using LiveCaptureCommons.BL_Errors.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace LiveCaptureCommons.API.Services
{
    /// <summary>
    /// The phone app's patient calls to the REST server. Failures come back as the LcError types:
    /// ServerInaccessibleError, HttpServiceTimeoutError, HttpServiceError, UserNotFoundError and
    /// UserAlreadyExistsError.
    /// </summary>
    public class PatientService
    {
        public async Task<User> GetPatientAsync(string taxCode)
        {
            var patients = await CallAsync(() => HttpServices.Instance.GetPagedListAsync<User>(
                HttpServicesHelper.RemoveNullsFromGetApi("patients/inter-groups?taxCode={0}&page=0", taxCode)));
            return patients.FirstOrDefault() ?? throw new UserNotFoundError(taxCode);
        }

        /// <summary>
        /// Registers the patient in the signed-in user's working group under a username the server
        /// suggests, and returns that username; a patient that has an id is updated instead.
        /// </summary>
        public async Task<string> SignUpPatientAsync(User patient)
        {
            if (patient.Id != null)
                return (await CallAsync(() => HttpServices.Instance.PutObjectAsync<User>("patients", patient))).Username;

            try
            {
                await GetPatientAsync(patient.TaxCode);
                throw new UserAlreadyExistsError(patient.TaxCode);
            }
            catch (UserNotFoundError)
            {
            }

            patient.Username = await CallAsync(() => HttpServices.Instance.GetObjectAsync<string>(HttpServicesHelper.RemoveNullsFromGetApi(
                "systemUsers/available-username?firstName={0}&lastName={1}&year={2}", patient.FirstName, patient.LastName, patient.BirthDate?.Year)));
            patient.Type = "PATIENT";
            patient.UserGroups = new List<UserGroup>();
            if (DoctorHelper.CurrentWorkingGroup != null) patient.UserGroups.Add(DoctorHelper.CurrentWorkingGroup);
            var created = await CallAsync(() => HttpServices.Instance.PostObjectAsync<User>("patients", patient));
            return created.Username;
        }

        internal static async Task<T> CallAsync<T>(Func<Task<T>> call)
        {
            try
            {
                return await call();
            }
            catch (HttpWebException ex)
            {
                throw new HttpServiceError(ex.Message, ex);
            }
            catch (HttpRequestException ex)
            {
                throw new ServerInaccessibleError(ex);
            }
            catch (TaskCanceledException ex)
            {
                throw new HttpServiceTimeoutError(ex);
            }
        }
    }

    /// <summary>The signed-in patient's details that the phone app keeps between screens.</summary>
    public interface IUserSettingsService
    {
        string Username { get; set; }
        string UserId { get; set; }
        string UserTaxCode { get; set; }
        bool UserRegistered { get; set; }
        void ClearUserTokens();
    }
}

namespace LiveCaptureCommons
{
    public static class NetworkService
    {
        public static Task<bool> CheckForInternetConnectionAsync()
        {
            return Task.Run(() => HttpServicesHelper.IsNetworkAvailable());
        }
    }

}

namespace LiveCaptureCommons.Domain
{
    using LiveCaptureCommons.API.Services;

    /// <summary>States and cities from the REST server, for the phone app's search pages.</summary>
    public static class LocationService
    {
        public static Task<List<State>> GetAllStatesAsync()
        {
            return PatientService.CallAsync(() => HttpServices.Instance.GetListAsync<State>("states"));
        }

        public static Task<List<City>> FindCitiesAsync(string name)
        {
            return PatientService.CallAsync(() => HttpServices.Instance.GetListAsync<City>($"cities/by-name-starts-with?name={Uri.EscapeDataString(name)}"));
        }
    }
}
