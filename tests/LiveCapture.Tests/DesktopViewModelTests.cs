/*
 * Runs the desktop program's patient registration view model without its window, using the desktop
 * assembly loaded under the extern alias "desktop". The test signs in through the desktop helper,
 * waits for the states to load, then changes the patient's fields one at a time and checks whether
 * SavePatientCommand can run after each change.
 */
extern alias desktop;
using Desktop = desktop::LiveCapture;
using Xunit;

namespace LiveCapture.Tests;

/// <summary>The desktop program's view models, run without their windows.</summary>
[Collection("server")]
public class DesktopViewModelTests
{
    [Fact]
    public async Task PatientCanBeSavedOnlyWithEveryMandatoryFieldAndASixteenCharacterTaxCode()
    {
        // The desktop assembly has its own Constants, so the test server's URL is copied into it
        // before signing in.
        Desktop.Domain.Constants.DEFAULT_REST_URL = Domain.Constants.DEFAULT_REST_URL;
        await Desktop.Helpers.DoctorHelper.LoginAsync("doctor", "doctor", false);
        var model = new Desktop.ViewModel.RegistrationPatientViewModel();
        // The states load after the constructor returns. This polls every 25 ms, up to 400 times
        // (about 10 s), until they arrive.
        for (var i = 0; i < 400 && model.States == null; i++) await Task.Delay(25);
        var patient = model.Patient;
        patient.FirstName = "Mario";
        patient.LastName = "Rossi";
        patient.BirthDate = new DateTime(1970, 1, 1);
        patient.TaxCode = "RSSMRA70A01H501";
        var italy = model.States.Single(state => state.Name == "Italia");
        patient.UserDetail.BirthState = italy;
        // A 15-character tax code blocks saving. Appending one character makes 16 and allows it.
        Assert.False(model.SavePatientCommand.CanExecute(null));

        patient.TaxCode += "S";
        Assert.True(model.SavePatientCommand.CanExecute(null));

        // Choosing the state named Italia makes a birth city mandatory. Saving is blocked again
        // until a city is set.
        model.BirthStateSelectionChangedCommand.Execute(italy);
        Assert.False(model.SavePatientCommand.CanExecute(null));
        patient.UserDetail.BirthCity = new Desktop.Domain.City { Name = "Roma" };
        Assert.True(model.SavePatientCommand.CanExecute(null));

        // After choosing a state with Id "200", a null birth city no longer blocks saving.
        model.BirthStateSelectionChangedCommand.Execute(new Desktop.Domain.State { Id = "200" });
        patient.UserDetail.BirthCity = null;
        Assert.True(model.SavePatientCommand.CanExecute(null));
    }
}
