namespace LiveCapture.Domain
{
    /// <summary>
    /// Values shared at run time: the REST and update addresses that App sets from the environment, and the
    /// states of a queued upload.
    /// </summary>
    public static class Constants
    {
        public static string DEFAULT_REST_URL = "http://127.0.0.1:8080/";

        /// <summary>Update description read first at start; when it is not found (404) the server's version/app check is asked.</summary>
        public static string UPDATE_INFO_URL = "http://updates.example/livecapture/updates_info.xml";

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
