namespace LiveCapture.Domain
{
    /// <summary>
    /// Values shared at run time: the REST address that App sets from the environment, and the
    /// states of a queued upload.
    /// </summary>
    public static class Constants
    {
        public static string DEFAULT_REST_URL = "http://127.0.0.1:8080/";

        public enum UploadState
        {
            Queue,
            Uploading,
            Stopped,
            UploadError,
            UploadCompleted
        }
    }
}
