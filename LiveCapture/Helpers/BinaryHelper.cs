using System.IO;
using System.Text;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Fixed-width reads and writes of the Holter's setup files. Strings are ASCII, padded with
    /// zero bytes to their width and, unless told otherwise, followed by one zero terminator.
    /// </summary>
    public static class BinaryHelper
    {
        public static BinaryReader GetReader(string path)
        {
            return new BinaryReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.ASCII);
        }

        /// <summary>Opens without truncating, so the bytes that are skipped keep their value.</summary>
        public static BinaryWriter GetWriter(string path)
        {
            return new BinaryWriter(File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read), Encoding.ASCII);
        }

        /// <summary>Moves by offset from origin, then reads length bytes.</summary>
        public static string ReadString(int length, BinaryReader reader, long offset, SeekOrigin origin)
        {
            reader.BaseStream.Seek(offset, origin);
            return Encoding.ASCII.GetString(reader.ReadBytes(length));
        }

        public static void Seek(long offset, BinaryWriter writer, SeekOrigin origin)
        {
            writer.Seek((int)offset, origin);
        }

        public static void WriteByte(byte value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        public static void WriteUshort(ushort value, BinaryWriter writer)
        {
            writer.Write(value);
        }

        public static void WriteStringFilled(string value, int length, BinaryWriter writer, bool zeroTerminated = true)
        {
            var text = value ?? string.Empty;
            var bytes = new byte[length + (zeroTerminated ? 1 : 0)];
            Encoding.ASCII.GetBytes(text, 0, System.Math.Min(length, text.Length), bytes, 0);
            writer.Write(bytes);
        }
    }
}
