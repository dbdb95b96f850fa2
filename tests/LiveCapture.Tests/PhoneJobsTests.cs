using LiveCapture.Network;
using LiveCapture.StandIns;
using LiveCapture.ViewModels;
using LiveCapture.ViewModels.Popups;
using LiveCapture.Views;
using LiveCaptureCommons.API.Services;
using LiveCaptureCommons.Services;
using Prism.Navigation;
using Xamarin.Forms;
using Xunit;
using ZXing.Net.Mobile.Forms;

namespace LiveCapture.Tests;

/// <summary>The phone app's jobs, run through its App, pages and view models on the stand-in phone.</summary>
[Collection("server")]
public class PhoneJobsTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test gets its own App and
    /// container.
    /// </summary>
    private readonly App app;

    public PhoneJobsTests()
    {
        // Alerts, queued answers, the token and the working group are static. They are reset
        // before the App is built, so alert indexes count from zero and no answer is left over
        // from an earlier test.
        PhonePlatform.Start();
        PhonePlatform.Alerts.Clear();
        PhonePlatform.Answers.Clear();
        HttpServices.Instance.Token = null;
        Helpers.DoctorHelper.CurrentWorkingGroup = null;
        app = new App();
    }

    private Page Page => app.MainPage;
    /// <summary>
    /// Resolved from the container on each use, so every read sees the settings that the App itself
    /// uses.
    /// </summary>
    private UserSettings Settings => app.Container.Resolve<UserSettings>();

    private T ViewModel<T>() => Assert.IsType<T>(Page.BindingContext);

    /// <summary>The shown page's control of type T that matches, as a user finds it on screen.</summary>
    private T Control<T>(Func<T, bool> match) where T : Element => Descendants(Page).OfType<T>().Single(match);
    /// <summary>
    /// Walks the logical tree depth first and lists each child before its own descendants. Control
    /// then needs exactly one match, otherwise Single throws.
    /// </summary>
    private static IEnumerable<Element> Descendants(Element element) =>
        ((IElementController)element).LogicalChildren.SelectMany(child => Descendants(child).Prepend(child));
    /// <summary>
    /// Finds the button by its text and raises Clicked through IButtonController, as a tap would.
    /// </summary>
    private void Press(string button) => ((IButtonController)Control<Button>(b => b.Text == button)).SendClicked();

    private static async Task Until(Func<bool> done)
    {
        // Checks done once more after the loop, so the assertion reflects the final state. On
        // failure the message lists every alert, joined by "|".
        for (var i = 0; i < 400 && !done(); i++) await Task.Delay(25);
        Assert.True(done(), string.Join("|", PhonePlatform.Alerts));
    }

    private async Task<T> NavigateAsync<T>(string path, INavigationParameters parameters = null)
    {
        // On a failed navigation the assertion message carries the exception text. On success the
        // shown page's binding context must be of type T.
        var result = await app.Container.Resolve<INavigationService>().NavigateAsync(path, parameters);
        Assert.True(result.Success, result.Exception?.ToString());
        return ViewModel<T>();
    }

    /// <summary>An address on this machine where nothing listens.</summary>
    private static string ClosedServerUrl()
    {
        // Port 0 lets the system pick a free port. Stopping the listener at once leaves a URL
        // whose connections are refused.
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        return $"http://127.0.0.1:{((System.Net.IPEndPoint)closed.LocalEndpoint).Port}/";
    }

    private async Task LoginAsync(string username, string password)
    {
        var login = ViewModel<LoginViewModel>();
        login.Username = username;
        login.Password = password;
        // The count is taken before the command runs, so the wait ends either on leaving
        // WelcomePage (sign-in worked) or on a new alert (sign-in refused).
        var alerts = PhonePlatform.Alerts.Count;
        login.LoginAsyncCommand.Execute();
        await Until(() => Page is not WelcomePage || PhonePlatform.Alerts.Count > alerts);
    }

    [Fact]
    public async Task LoginStartsAtWelcomeAndAsksANewUserForTheWorkingGroup()
    {
        Assert.IsType<WelcomePage>(Page);
        await LoginAsync("doctor", "doctor");

        var popup = ViewModel<ChooseWorkingGroupPopupViewModel>();
        Assert.Contains("doctor", popup.TitleText);
        // The popup lists the doctor's two groups in server order. Cancelling leads to
        // UserGroupsPage and stores no working group.
        Assert.Equal(new[] { "Cardiologia", "Ambulatorio" }, popup.UserGroups.Select(g => g.Name));
        popup.CancelCommand.Execute();
        await Until(() => Page is UserGroupsPage);
        Assert.Null(Settings.CurrentWorkingUserGroupId);

        var userGroups = ViewModel<UserGroupsViewModel>();
        // The command is run again on every poll until the popup shows, instead of only once.
        await Until(() =>
        {
            userGroups.ChooseWorkingGroupCommand.Execute();
            return Page is ChooseWorkingGroupPopupPage;
        });
        popup = ViewModel<ChooseWorkingGroupPopupViewModel>();
        // Picking the second group stores its id "g2" and the username, then opens MainMasterPage.
        popup.SelectedGroupCommand.Execute(popup.UserGroups[1]);
        await Until(() => Page is MainMasterPage);
        Assert.Equal("g2", Settings.CurrentWorkingUserGroupId);
        Assert.Equal("doctor", Settings.CurrentUsername);

        var menu = ViewModel<MainMasterPageViewModel>();
        Assert.Equal(7, menu.MenuItems.Count);
        menu.SelectedMenuItem = menu.MenuItems.Single(i => i.NavigateTo == nameof(LogoutPage));
        await Until(() => Page is LogoutPage);
        // After the menu opens LogoutPage, the navigation stack holds three pages.
        Assert.Equal(3, ((Prism.Navigation.PageNavigationService)app.Container.Resolve<INavigationService>()).Stack.Count);
    }

    [Fact]
    public async Task LoginRefusesShortInputAndWrongPasswordsOnTheSamePage()
    {
        var password = Control<Entry>(e => e.Placeholder == "Password");
        Assert.True(password.IsPassword);
        // The button toggles IsPassword on the same Entry that was found before the press.
        Press("Show password");
        Assert.False(password.IsPassword);

        // A three-letter username gives the first alert, and a wrong password gives the second.
        // Both leave the app on WelcomePage with no username stored.
        await LoginAsync("doc", "doctor");
        await LoginAsync("doctor", "wrongpassword");

        Assert.IsType<WelcomePage>(Page);
        Assert.Equal(2, PhonePlatform.Alerts.Count);
        Assert.Contains("Kullanıcı adı çok kısa.", PhonePlatform.Alerts[0]);
        Assert.Contains("Kullanıcı adı ve şifrenizi kontrol edin.", PhonePlatform.Alerts[1]);
        Assert.Null(Settings.CurrentUsername);
    }

    [Fact]
    public async Task LogoutAsksFirstAndThenReturnsToLogin()
    {
        await LoginAsync("doctor", "doctor");
        var logout = await NavigateAsync<LogoutViewModel>("LogoutPage");
        // Set here so the declined step below can show that declining leaves the user signed in.
        Settings.IsSignedIn = true;

        // Answering false to the confirmation keeps LogoutPage and the signed-in flag. The next
        // answer, true, returns to WelcomePage and clears both the username and the token.
        PhonePlatform.Answers.Enqueue(false);
        logout.ShowLoginPageCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 1);
        Assert.IsType<LogoutPage>(Page);
        Assert.True(Settings.IsSignedIn);

        PhonePlatform.Answers.Enqueue(true);
        logout.ShowLoginPageCommand.Execute();
        await Until(() => Page is WelcomePage);
        Assert.Null(Settings.CurrentUsername);
        Assert.Null(HttpServices.Instance.Token);
    }

    [Fact]
    public async Task SignUpRegistersAPatientWithAValidTaxCodeOnly()
    {
        await LoginAsync("doctor", "doctor");
        Settings.CurrentWorkingUserGroupId = "g1";
        var signUp = await NavigateAsync<SignUpPatientViewModel>("SignUpPatientPage");
        signUp.Patient.FirstName = "Luca";
        signUp.Patient.LastName = "Verdi";

        // The first code, ending in X, must be refused with the "TAX CODE ERROR" alert. The same
        // form with the code ending in H is then accepted.
        signUp.Patient.TaxCode = "VRDLCU85M10F205X";
        signUp.SignUpCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 1);
        Assert.Contains("TAX CODE ERROR", PhonePlatform.Alerts[0]);

        signUp.Patient.TaxCode = "VRDLCU85M10F205H";
        signUp.SignUpCommand.Execute();
        // A successful sign-up opens MainPage and stores the registration, the tax code and the
        // server's patient id in the settings.
        await Until(() => Page is MainPage);
        Assert.True(Settings.UserRegistered);
        Assert.Equal("VRDLCU85M10F205H", Settings.UserTaxCode);
        var saved = await new PatientService().GetPatientAsync("VRDLCU85M10F205H");
        Assert.Equal(saved.Id, Settings.UserId);
        Assert.Equal("Verdi", saved.LastName);

        // A second sign-up with the same tax code must give a second alert. The check searches
        // every alert for "already exists".
        var again = await NavigateAsync<SignUpPatientViewModel>("SignUpPatientPage");
        again.Patient.TaxCode = "VRDLCU85M10F205H";
        again.SignUpCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 2);
        Assert.Contains("already exists", string.Join("|", PhonePlatform.Alerts));
    }

    [Fact]
    public async Task ScannedTaxCodeFindsThePatientWhoseProfileCanBeEdited()
    {
        await LoginAsync("doctor", "doctor");
        var search = await NavigateAsync<SearchPatientsViewModel>("SearchPatientsPage");

        // The command opens the scanner page. A QR code for the tax code is drawn as RGBA pixels
        // and fed through ScanFrame, which raises OnScanResult. The app must then go back to the
        // search page and put the code in the "Tax code" entry.
        search.ScanTaxCodeCommand.Execute();
        var scanner = Assert.IsType<ZXingScannerPage>(Page);
        var code = new ZXing.BarcodeWriterPixelData { Format = ZXing.BarcodeFormat.QR_CODE, Options = { Width = 200, Height = 200 } }.Write("RSSMRA80A01H501U");
        Assert.NotNull(scanner.ScanFrame(code.Pixels, code.Width, code.Height));
        await Until(() => Page is SearchPatientsPage);
        Assert.Equal("RSSMRA80A01H501U", Control<Entry>(e => e.Placeholder == "Tax code").Text);

        search.SearchCommand.Execute();
        await Until(() => Page is PatientProfilePage);
        var profile = ViewModel<PatientProfileViewModel>();
        Assert.Equal("RSSMRA80A01H501U", profile.Patient.TaxCode);

        profile.EditCommand.Execute();
        await Until(() => Page is SignUpPatientPage);
        var edit = ViewModel<SignUpPatientViewModel>();
        edit.Patient.Email = "mario@example.org";
        edit.SignUpCommand.Execute();
        // Waits for the profile page with no alert shown, so the edit was saved without an error.
        // The server copy is then checked for the new email and state id "100".
        await Until(() => Page is PatientProfilePage && PhonePlatform.Alerts.Count == 0);
        var saved = await new PatientService().GetPatientAsync("RSSMRA80A01H501U");
        Assert.Equal("mario@example.org", saved.Email);
        Assert.Equal("100", saved.State.Id);
    }

    [Fact]
    public async Task SearchForAnUnknownTaxCodeOffersToAddThePatient()
    {
        await LoginAsync("doctor", "doctor");
        var search = await NavigateAsync<SearchPatientsViewModel>("SearchPatientsPage");
        search.TaxCode = "BNCGPP75C15L219R";
        search.SearchCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 1);
        Assert.Contains("Do you want to add one?", PhonePlatform.Alerts[0]);
        Assert.IsType<SearchPatientsPage>(Page);
        Assert.False(search.Progress);

        // Queuing true makes the same search go on to the sign-up page.
        PhonePlatform.Answers.Enqueue(true);
        search.TaxCode = "BNCGPP75C15L219R";
        search.SearchCommand.Execute();
        await Until(() => Page is SignUpPatientPage);
    }

    [Fact]
    public async Task SearchTellsAnUnreachableServerFromAnEndedSession()
    {
        await LoginAsync("doctor", "doctor");
        var search = await NavigateAsync<SearchPatientsViewModel>("SearchPatientsPage");
        search.TaxCode = "RSSMRA80A01H501U";

        var server = Domain.Constants.DEFAULT_REST_URL;
        // The real URL is restored in finally, so later steps and tests reach the server even when
        // the wait fails.
        Domain.Constants.DEFAULT_REST_URL = ClosedServerUrl();
        try
        {
            search.SearchCommand.Execute();
            await Until(() => PhonePlatform.Alerts.Count == 1);
        }
        finally
        {
            Domain.Constants.DEFAULT_REST_URL = server;
        }
        Assert.Contains("The server cannot be reached.", PhonePlatform.Alerts[0]);
        Assert.IsType<SearchPatientsPage>(Page);

        // A token the server does not accept must send the app to WelcomePage with an alert asking
        // to sign in again, and clear the token.
        HttpServices.Instance.Token = "ended";
        search.TaxCode = "RSSMRA80A01H501U";
        search.SearchCommand.Execute();
        await Until(() => Page is WelcomePage);
        Assert.Contains("please sign in again", PhonePlatform.Alerts[1]);
        Assert.Null(HttpServices.Instance.Token);
    }

    [Fact]
    public async Task StatesAreFilteredOnThePhoneAndCitiesAskedOfTheServer()
    {
        await LoginAsync("doctor", "doctor");
        var states = await NavigateAsync<SearchStateViewModel>("SearchStatePage");
        // Waits until the single state in the server data has loaded. The filtering that follows
        // needs no wait, since it runs on the phone.
        await Until(() => states.States?.Count == 1);
        // "ITA" matches "Italia", so the filter ignores case; "Fra" matches nothing.
        states.SearchStateCommand.Execute("ITA");
        Assert.Equal("Italia", Assert.Single(states.FilteredStates).Name);
        states.SearchStateCommand.Execute("Fra");
        Assert.Empty(states.FilteredStates);

        await NavigateAsync<SignUpPatientViewModel>("SignUpPatientPage");
        // Pressing the button opens the city search. Its private field mCityType is read through
        // reflection to check that the search is for the residence city.
        Press("City of residence");
        await Until(() => Page is SearchCityPage);
        var cities = ViewModel<SearchCityViewModel>();
        Assert.Equal(LiveCaptureCommons.Domain.CityType.Residence, typeof(SearchCityViewModel).GetField("mCityType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cities));
        // The term with spaces around it must still give exactly one city.
        cities.SearchCityCommand.Execute(" Mil ");
        await Until(() => cities.Cities != null);
        Assert.Equal("Milano", Assert.Single(cities.Cities).Name);
    }

    [Fact]
    public async Task PasswordChangeChecksTheFormAndTheCurrentPasswordBeforeTheServerChangesIt()
    {
        await LoginAsync("operator", "operator");
        var change = await NavigateAsync<ChangeUserPasswordPageViewModel>("CreateChangePasswordWizardWizardPage");
        // Fills the three fields, runs the command and waits until the total alert count reaches
        // the given number. Each call must therefore add exactly one alert.
        async Task Submit(string old, string next, string repeat, int alerts)
        {
            change.OldPassword = old;
            change.NewPassword = next;
            change.ConfirmNewPassword = repeat;
            change.ChangePasswordCommand.Execute();
            await Until(() => PhonePlatform.Alerts.Count == alerts);
        }

        // The three refusals in order: an empty current password, a repeat that does not match,
        // and a wrong current password.
        await Submit("", "secret1", "secret1", 1);
        await Submit("operator", "secret1", "secret2", 2);
        await Submit("wrong-one", "secret1", "secret1", 3);
        Assert.Contains("current password cannot be empty", PhonePlatform.Alerts[0]);
        Assert.Contains("does not match", PhonePlatform.Alerts[1]);
        Assert.Contains("current password is not correct", PhonePlatform.Alerts[2]);

        var server = Domain.Constants.DEFAULT_REST_URL;
        Domain.Constants.DEFAULT_REST_URL = ClosedServerUrl();
        try
        {
            await Submit("operator", "secret1", "secret1", 4);
            // With the server closed, a valid form gives the fourth alert and still returns to the
            // TabbedPage. The short delay lets any later alert arrive before the count is checked.
            await Until(() => Page is TabbedPage);
            await Task.Delay(100);
        }
        finally
        {
            Domain.Constants.DEFAULT_REST_URL = server;
        }
        Assert.Equal(4, PhonePlatform.Alerts.Count);
        // The earlier attempt left the page, so it is opened again before the real change.
        change = await NavigateAsync<ChangeUserPasswordPageViewModel>("CreateChangePasswordWizardWizardPage");

        await Submit("operator", "secret1", "secret1", 5);
        Assert.Contains("has been changed", PhonePlatform.Alerts[4]);
        await Until(() => Page is TabbedPage);
        Assert.Equal("Unauthorized", await new LiveCaptureCommons.WebApiServices.WebApiService(Domain.Constants.DEFAULT_REST_URL, "operator", "operator").ChangePasswordAsync("o1", "x"));
        // The new password works and the old one is refused. This call then sets the password back
        // to "operator", so other tests that sign in as operator still pass.
        Assert.Equal("OK", await new LiveCaptureCommons.WebApiServices.WebApiService(Domain.Constants.DEFAULT_REST_URL, "operator", "secret1").ChangePasswordAsync("o1", "operator"));
    }

    [Fact]
    public async Task PatientResultsComePageByPageAndOpenTheChosenProfile()
    {
        await LoginAsync("doctor", "doctor");
        // Twenty-one patients give one full page of 20 plus one more item.
        for (var i = 0; i < 21; i++)
            await HttpServices.Instance.PostObjectAsync<Domain.User>("patients", new Domain.User { FirstName = $"P{i}", LastName = "Paginato" });
        // The first name and tax code are passed as null explicitly, next to the last name.
        NavigationParameters Search(string lastName) => new() { { "lastName", lastName }, { "firstName", null }, { "taxCode", null } };

        var results = await NavigateAsync<SearchPatientResultViewModel>("SearchPatientResultPage", Search("Paginato"));
        await Until(() => results.Items.Count == 20);
        results.LoadMoreItemsCommand.Execute();
        await Until(() => results.Items.Count == 21);
        Assert.True(results.Items.Last);
        // A further load after the last page is followed at once by a refresh. The list must
        // return to the first 20 items at page number 0.
        results.LoadMoreItemsCommand.Execute();
        results.RefreshCommand.Execute();
        await Until(() => results.Items.Count == 20 && results.PageNumber == 0);
        Assert.False(results.PatientNotFound);

        // Items[3] must be P3, so results come in the order the patients were created.
        results.PatientDetailCommand.Execute(results.Items[3]);
        await Until(() => Page is PatientProfilePage);
        Assert.Equal("P3", ViewModel<PatientProfileViewModel>().Patient.FirstName);

        // A last name with no patients must set PatientNotFound and leave the list empty.
        var none = await NavigateAsync<SearchPatientResultViewModel>("SearchPatientResultPage", Search("Nessuno"));
        await Until(() => none.PatientNotFound);
        Assert.Empty(none.Items);
    }

    [Fact]
    public async Task PreferencesAreStoredAsTheirValuesAndReadBackIntoThePickers()
    {
        var preferences = await NavigateAsync<PreferencesViewModel>("PreferencesPage");
        // Without stored preferences the pickers start at language index 0 and ECG type index 1.
        Assert.Equal(0, preferences.SelectedLanguage);
        Assert.Equal(1, preferences.SelectedEcgType);
        preferences.SelectedLanguage = 1;
        preferences.SelectedEcgType = 0;
        preferences.SelectedGlucoseAndCholesterolUnit = 1;
        preferences.SelectedWeightScaleType = 1;
        preferences.SaveCommand.Execute();
        await Until(() => Page is HomePage);

        var stored = app.Container.Resolve<LiveCaptureCommons.Interfaces.ISettingsService>();
        // Values are stored instead of picker indexes: language 1 becomes "de", ECG type 0 becomes
        // "conventional", and unit 1 becomes "mmol/L" together with the conversion "toMgPerdL".
        Assert.Equal("de", stored.GetPreference(AppConstants.Language));
        Assert.Equal("conventional", stored.GetPreference(AppConstants.EcgType));
        Assert.Equal("mmol/L", stored.GetPreference(AppConstants.PreferredGlucoseAndCholesterolUnit));
        Assert.Equal("toMgPerdL", stored.GetPreference(AppConstants.PreferredGlucoseAndCholesterolConversion));
        Assert.DoesNotContain("sensor: weight scale", PhonePlatform.Alerts);
        Assert.Contains(": Language changed Please restart the app.", PhonePlatform.Alerts);

        var again = await NavigateAsync<PreferencesViewModel>("PreferencesPage");
        Assert.Equal(1, again.SelectedLanguage);
        Assert.Equal(0, again.SelectedEcgType);
        Assert.Equal(1, again.SelectedGlucoseAndCholesterolUnit);
        // Reopening reads the stored values back into the same indexes. Saving with weight scale
        // index 0 must then show the "sensor: weight scale" alert.
        again.SelectedWeightScaleType = 0;
        again.SaveCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Contains("sensor: weight scale"));
    }

    [Fact]
    public async Task EcgInstructionsShowTheThreeStepsWithTheirTexts()
    {
        var instructions = await NavigateAsync<EcgInstructionsPageViewModel>("InstructionsPage");
        // Steps two and three share a title, and every step must have text.
        Assert.Equal(new[] { "Step1.png", "Step2.png", "Step3.png" }, instructions.Items.Select(i => i.ImageSource));
        Assert.Equal("Choose the ECG device", instructions.Items[0].StepTitle);
        Assert.Equal(instructions.Items[1].StepTitle, instructions.Items[2].StepTitle);
        Assert.All(instructions.Items, i => Assert.False(string.IsNullOrEmpty(i.Text)));
    }

    [Theory]
    [InlineData("MainPage"), InlineData("InfoPage"), InlineData("SpirometryMeasurementPage"), InlineData("MeasurementCategoriesPage"), InlineData("AddPatientPage")]
    public async Task PagesWithoutAnInputOpenOnTheirViewModels(string page)
    {
        await LoginAsync("doctor", "doctor");
        // Each route is opened after signing in with working group "g1". The shown page's type
        // name must equal the route name.
        Settings.CurrentWorkingUserGroupId = "g1";
        var result = await app.Container.Resolve<INavigationService>().NavigateAsync(page);
        Assert.True(result.Success, result.Exception?.ToString());
        Assert.Equal(page, Page.GetType().Name);
        Assert.NotNull(Page.BindingContext);
    }

    [Fact]
    public async Task MeasurementByHandIsSavedForThePatientOnceTheServerTakesIt()
    {
        await LoginAsync("doctor", "doctor");
        Settings.CurrentWorkingUserGroupId = "g1";
        Settings.CurrentPatient = new Domain.User { TaxCode = "RSSMRA80A01H501U" };
        var category = new Domain.MeasurementCategory { Id = "blood-pressure" };
        var categories = await NavigateAsync<MeasurementCategoriesViewModel>("MeasurementCategoriesPage");
        categories.SelectMeasurementCategoryCommand.Execute(category);
        await Until(() => Page is ManualMeasurementCategoryPage);

        var server = Domain.Constants.DEFAULT_REST_URL;
        // A failed save must show an alert containing "Hata" and keep the same view model on
        // screen.
        Domain.Constants.DEFAULT_REST_URL = ClosedServerUrl();
        var manual = ViewModel<ManualMeasurementCategoryViewModel>();
        manual.MeasurementValues.Add(new Domain.MeasurementValue { MeasurementType = new Domain.MeasurementType { Id = "diastolic" }, Value = 80 });
        manual.SaveCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 1);
        Domain.Constants.DEFAULT_REST_URL = server;
        Assert.Contains("Hata", PhonePlatform.Alerts[0]);
        Assert.Same(manual, Page.BindingContext);

        // The second save sends both values. The server must take it, show "Kaydedildi" and move
        // to MeasurementCategoryPage.
        manual.MeasurementValues.Add(new Domain.MeasurementValue { MeasurementType = new Domain.MeasurementType { Id = "systolic" }, Value = 120 });
        manual.SaveCommand.Execute();
        await Until(() => PhonePlatform.Alerts.Count == 2);
        Assert.Contains("Kaydedildi", PhonePlatform.Alerts[1]);
        await Until(() => Page is MeasurementCategoryPage);

        // Asks for the group's measurements within one hour either side of now, page 0. The chosen
        // category goes as JSON in the request body.
        var url = HttpServicesHelper.RemoveNullsFromGetApi("measurements/by-categories?from={0}&to={1}&page={2}&userGroupId={3}&sort=date,desc", DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), 0, "g1");
        var saved = await HttpServices.Instance.GetPagedListWithPostAsync<Domain.Measurement>(url, Helpers.JsonHelper.ToJson(new[] { category }), -1);
        var measurement = Assert.Single(saved);
        Assert.Equal("RSSMRA80A01H501U", measurement.Patient.TaxCode);
        // A single measurement with 80 then 120 shows that the value added before the failed save
        // was kept and sent with the second save.
        Assert.Equal(new[] { 80m, 120m }, measurement.MeasurementValues.Select(v => v.Value));
    }

    [Fact]
    public async Task EcgSettingsPopupStartsFromTheCallersValuesAndReturnsTheChoice()
    {
        var popups = app.Container.Resolve<PopupNavigationService>();
        // Each call opens the popup with 25, 10, "0.15 Hz" and "60 Hz", and returns a task that
        // completes when the popup finishes.
        Task<LiveCaptureCommons.Domain.EcgSettings> Show() => popups.ShowAsync<LiveCaptureCommons.Domain.EcgSettings>("EcgSettingsPopupPage", new NavigationParameters
        {
            { LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_SEC, 25 },
            { LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_MM_MV, 10 },
            { LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_FILTER, "0.15 Hz" },
            { LiveCapture.Constants.Navigation.EcgSettingsPopup.PARAMETER_LINE_FILTER, "60 Hz" }
        });

        var unchanged = Show();
        var popup = ViewModel<EcgSettingsPopupViewModel>();
        // Each value the caller passes must preselect index 1 of its picker.
        Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { popup.SelectedMmSecIndex, popup.SelectedMmMvIndex, popup.SelectedFilterIndex, popup.SelectedLineFilterIndex });
        // Finishing without a change gives a result whose IsDirty is false, and closes the popup
        // back to WelcomePage.
        popup.SetTaskCompletedCommand.Execute();
        Assert.False((await unchanged).IsDirty);
        Assert.IsType<WelcomePage>(Page);

        var changed = Show();
        // Filter index 2 becomes "Off". The other three settings come back as they were passed in.
        ViewModel<EcgSettingsPopupViewModel>().SelectedFilterIndex = 2;
        ViewModel<EcgSettingsPopupViewModel>().SetTaskCompletedCommand.Execute();
        var settings = await changed;
        Assert.True(settings.IsDirty);
        Assert.Equal((25d, 10, "Off", "60 Hz"), (settings.MmSec, settings.MmMv, settings.Filter, settings.LineFilter));
    }

    [Fact]
    public async Task BluetoothDevicePopupListsTheDevicesGivenAndReturnsTheOnePicked()
    {
        var found = new List<LiveCaptureCommons.Bluetooth.BTDevice> { new() { Name = "PC-60NW" }, new() { Name = "805A0" } };
        var picked = app.Container.Resolve<PopupNavigationService>().ShowAsync<LiveCaptureCommons.Bluetooth.BTDevice>(
            "SelectBluetoothDevicePopupPage", new NavigationParameters { { Const.NavBluetoothDevices, found } });
        var popup = ViewModel<SelectBluetoothDevicePopupViewModel>();
        // The popup keeps the very list it was given.
        Assert.Same(found, popup.Devices);

        // Passing the second device completes the task with that same device and closes the popup.
        popup.SetTaskCompletedCommand.Execute(found[1]);
        Assert.Same(found[1], await picked);
        Assert.IsType<WelcomePage>(Page);
    }
}
