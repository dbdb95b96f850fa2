using LiveCapture.Domain;
using LiveCapture.Helpers;
using LiveCapture.Network;
using LiveCaptureCommons.API.Errors.HttpErrors;
using LiveCaptureCommons.API.Services;
using LiveCaptureCommons.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LiveCapture.Domain
{
    /// <summary>The phone app's names for the patient's places, kept in UserDetail.</summary>
    public partial class User
    {
        [JsonIgnore]
        public City City { get => Detail.BirthCity; set => Detail.BirthCity = value; }

        [JsonIgnore]
        public City ResidenceCity { get => Detail.City; set => Detail.City = value; }

        [JsonIgnore]
        public State State { get => Detail.BirthState; set => Detail.BirthState = value; }

        /// <summary>The state of residence is asked on the phone only; the server keeps no such field.</summary>
        [JsonIgnore]
        public State ResidenceState { get; set; }

        private UserDetail Detail => UserDetail ?? (UserDetail = new UserDetail());

        [JsonIgnore]
        public EmployeeProfile Profile => IsDoctor ? EmployeeProfile.Doctor : IsOperator ? EmployeeProfile.Operator : EmployeeProfile.Patient;
    }

    public partial class City
    {
        /// <summary>The city of a form where none is chosen yet.</summary>
        public static readonly City NullCityInstance = new City();
    }

    public partial class State
    {
        /// <summary>The state of a form where none is chosen yet.</summary>
        public static readonly State NullStateInstance = new State();
    }

    public partial class UserInfo
    {
        /// <summary>The account signed in on this phone.</summary>
        public static AccountInfo CreateAccountInfo { get; set; } = new AccountInfo();
    }

    public class AccountInfo
    {
        public string UserName { get; set; }
    }

    public partial class UserGroup
    {
        /// <summary>Username of the user the group was stored for on this phone.</summary>
        [JsonIgnore]
        public string UserId { get; set; }

        [JsonIgnore]
        public bool IsActive { get; set; }
    }
}

namespace LiveCaptureCommons.Domain
{
    public enum EmployeeProfile
    {
        Doctor,
        Operator,
        Patient
    }

    public enum CityType
    {
        Birth,
        Residence
    }

    /// <summary>How a device's readings reach the phone.</summary>
    public enum DeviceType
    {
        /// <summary>The values are typed in by hand.</summary>
        Manuel,
        /// <summary>The device measures by itself and sends its reading over Bluetooth.</summary>
        Autonomous
    }

    /// <summary>The device the phone measures with.</summary>
    public class MeasurementDevice
    {
        public string Name { get; set; }
        public DeviceType DeviceType { get; set; }
    }

    /// <summary>The normal range of a measurement type.</summary>
    public class Threshold
    {
    }

    /// <summary>The value a measurement typed in by hand is checked for while it is saved.</summary>
    public enum MandatoryMeasurementField
    {
        None,
        Diastolik
    }

    /// <summary>The measurement the phone app is taking now, and whose patient it is for.</summary>
    public class CurrentMeasurement
    {
        /// <summary>0 for a measurement the phone has not stored; the server's id for it is not kept here.</summary>
        public int Id { get; set; }
        public MeasurementDevice Device { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public MeasurementCategory MeasurementCategory { get; set; }
        public List<MeasurementValue> MeasurementValues { get; set; }
        public int PatientEntityId { get; set; }
        public string PatientTemporaryId { get; set; }
        public User Patient { get; set; }
    }
}

namespace LiveCaptureCommons.Services
{
    /// <summary>
    /// What the phone app remembers about its user between screens: the signed-in account, its
    /// working group, the patient registered on this phone and the measurement being taken.
    /// </summary>
    public class UserSettings : IUserSettingsService
    {
        public string CurrentUsername { get; set; }

        /// <summary>The signed-in user as the server describes them.</summary>
        public User ServerCurrentUser { get; set; }
        /// <summary>The working group chosen on the phone, which is also the group new patients join.</summary>
        public string CurrentWorkingUserGroupId
        {
            get => DoctorHelper.CurrentWorkingGroup?.Id;
            set => DoctorHelper.CurrentWorkingGroup = value == null ? null : new UserGroup { Id = value };
        }
        public bool IsSignedIn { get; set; }

        /// <summary>The password of a phone that works alone, without the server.</summary>
        public string LocalPassword { get; set; }
        /// <summary>The device measured with; a phone with no device paired measures by hand.</summary>
        public MeasurementDevice CurrentDevice { get; set; } = new MeasurementDevice { DeviceType = DeviceType.Manuel };
        public CurrentMeasurement CurrentMeasurement { get; set; } = new CurrentMeasurement();

        /// <summary>The patient the clinician works on now.</summary>
        public User CurrentPatient { get; set; }

        public string Username { get; set; }
        public string UserId { get; set; }
        public string UserTaxCode { get; set; }
        public bool UserRegistered { get; set; }

        /// <summary>Forgets the server session; the stored patient details stay.</summary>
        public void ClearUserTokens()
        {
            HttpServices.Instance.Token = null;
        }

        public void Logout()
        {
            ClearUserTokens();
            IsSignedIn = false;
            CurrentUsername = null;
            ServerCurrentUser = null;
            CurrentWorkingUserGroupId = null;
            CurrentMeasurement = new CurrentMeasurement();
        }
    }

    /// <summary>The working groups stored on this phone for the users who signed in on it.</summary>
    public class UserGroupService
    {
        private readonly List<UserGroup> localGroups = new List<UserGroup>();

        public Task<UserGroup> GetLocalFirstAsync(Func<UserGroup, bool> predicate)
        {
            lock (localGroups) return Task.FromResult(localGroups.FirstOrDefault(predicate));
        }

        public List<UserGroup> GetLocal(string username)
        {
            lock (localGroups) return localGroups.Where(g => g.UserId == username).ToList();
        }

        public void SaveLocal(string username, IEnumerable<UserGroup> groups)
        {
            lock (localGroups)
            {
                localGroups.RemoveAll(g => g.UserId == username);
                foreach (var group in groups)
                {
                    group.UserId = username;
                    group.IsActive = true;
                    localGroups.Add(group);
                }
            }
        }
    }

    public class ConnectionService
    {
        public UserGroupService UserGroupService { get; } = new UserGroupService();
        public LiveCaptureLegacy.Services.ConnectionManager Manager { get; } = new LiveCaptureLegacy.Services.ConnectionManager();
    }
}

namespace LiveCaptureCommons
{
    using LiveCaptureCommons.Services;

    /// <summary>Signs a phone user in against the REST server and stores their working groups.</summary>
    public class LoginService
    {
        private readonly UserSettings settings;
        private readonly ConnectionService connectionService;

        public LoginService(UserSettings settings, ConnectionService connectionService)
        {
            this.settings = settings;
            this.connectionService = connectionService;
        }

        /// <summary>False when the server refuses the credentials or cannot be reached.</summary>
        public async Task<bool> CheckLoginAsync(string username, string password, bool keepMeLoggedIn)
        {
            try
            {
                var user = await DoctorHelper.AuthenticateAsync(username, password);
                connectionService.UserGroupService.SaveLocal(username, user.UserGroups ?? new List<UserGroup>());
                UserInfo.CreateAccountInfo = new AccountInfo { UserName = username };
                settings.ServerCurrentUser = user;
                settings.IsSignedIn = keepMeLoggedIn;
                return true;
            }
            catch (Exception ex)
            {
                LiveCapture.Logger.Error(ex);
                return false;
            }
        }
    }
}

namespace LiveCaptureCommons.Domain
{
    /// <summary>How an ECG is drawn and filtered; IsDirty marks settings the user changed.</summary>
    public class EcgSettings
    {
        public double MmSec { get; set; }
        public int MmMv { get; set; }
        public string Filter { get; set; }
        public string LineFilter { get; set; }
        public bool IsDirty { get; set; }
    }
}

namespace LiveCaptureLegacy.Services
{
    using LiveCaptureCommons;
    using LiveCaptureCommons.Domain;

    /// <summary>Sends the phone's measurements to the server.</summary>
    public class ConnectionManager
    {
        /// <summary>Fails with ServerInaccessibleError when the phone has no network.</summary>
        public async Task PerformOperationAsync()
        {
            if (!await NetworkService.CheckForInternetConnectionAsync())
                throw new ServerInaccessibleError(new System.Net.Http.HttpRequestException("The phone has no network."));
        }

        /// <summary>True when the server took the measurement.</summary>
        public async Task<bool> LibrarySaveOrDeleteDataAsync(CurrentMeasurement measurement)
        {
            return await PatientService.CallAsync(() => HttpServices.Instance.PostObjectAsync<Measurement>("measurements", new Measurement
            {
                Date = measurement.CreationDate,
                MeasurementCategory = measurement.MeasurementCategory,
                MeasurementValues = measurement.MeasurementValues,
                Patient = measurement.Patient,
                UserGroup = DoctorHelper.CurrentWorkingGroup
            })) != null;
        }
    }
}
