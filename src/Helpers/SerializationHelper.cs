using System.IO;
using System.Runtime.Serialization;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Round-trips objects to XML files with DataContractSerializer; the type on read must match
    /// the type written.
    /// </summary>
    public static class SerializationHelper
    {
        public static void SerializeObject(string path, object obj)
        {
            // Uses the runtime type, so a subclass is written with its own contract rather than
            // the declared one.
            var serializer = new DataContractSerializer(obj.GetType());
            // FileMode.Create truncates an existing file, so a failed write can leave it partial;
            // the stream is closed all the same.
            using Stream stream = new FileStream(path, FileMode.Create, FileAccess.Write);

            serializer.WriteObject(stream, obj);
            stream.Close();
        }

        public static T DeserializeObject<T>(string path)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read);

            object obj = serializer.ReadObject(stream);
            stream.Close();

            return (T)obj;
        }
    }
}
