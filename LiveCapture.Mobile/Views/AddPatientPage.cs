namespace LiveCapture.Views
{
    /// <summary>The main menu's home for doctors: the patient search, from which a patient is added.</summary>
    public class AddPatientPage : SearchPatientsPage
    {
    }
}
