/*
 * Outcome of a login attempt, from success to specific and generic failures.
 */
namespace LiveCapture.Helpers
{
    public enum LoginResult
    {
        Ok,
        WrongCredentials,
        AccessDenied,
        GenericError
    }
}
