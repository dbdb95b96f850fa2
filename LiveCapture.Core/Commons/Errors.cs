using System;

namespace LiveCaptureCommons.Errors
{
    /// <summary>
    /// Base of the errors the phone app's services raise; callers tell them apart by type.
    /// </summary>
    public class LcError : Exception
    {
        public LcError(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}

namespace LiveCaptureCommons.API.Errors.HttpErrors
{
    using LiveCaptureCommons.Errors;

    /// <summary>The server answered with an error status.</summary>
    public class HttpServiceError : LcError
    {
        public HttpServiceError(string message, Exception innerException = null) : base(message, innerException) { }
    }

    /// <summary>The server did not answer in time.</summary>
    public class HttpServiceTimeoutError : LcError
    {
        public HttpServiceTimeoutError(Exception innerException) : base("The server did not answer in time.", innerException) { }
    }

    /// <summary>The server could not be reached.</summary>
    public class ServerInaccessibleError : LcError
    {
        public ServerInaccessibleError(Exception innerException) : base("The server cannot be reached.", innerException) { }
    }
}

namespace LiveCaptureCommons.API.Errors.ServiceErrors
{
    using LiveCaptureCommons.Errors;

    public class UserNotFoundError : LcError
    {
        public UserNotFoundError(string taxCode) : base($"No patient has the tax code {taxCode}.") { }
    }

    /// <summary>The signed-in user has no working group (area) to act in.</summary>
    public class UserAreaIDNotFoundError : LcError
    {
        public UserAreaIDNotFoundError() : base("The user has no working group.") { }
    }

    /// <summary>The working group (structure area) the request names is not the user's.</summary>
    public class StructureAreaIDNotFoundError : LcError
    {
        public StructureAreaIDNotFoundError(string groupId) : base($"The working group {groupId} is not available.") { }
    }
}

namespace LiveCaptureCommons.BL_Errors.API
{
    using LiveCaptureCommons.Errors;

    public class UserAlreadyExistsError : LcError
    {
        public UserAlreadyExistsError(string taxCode) : base($"A patient with the tax code {taxCode} already exists.") { }
    }
}
