/*
 * Converts a byte count to binary megabytes, so 1048576 bytes gives 1.0.
 */
namespace LiveCapture.Helpers
{
    public class BytesHelper
    {
        public static double BytesToMegabytes(long bytes)
        {
            return ((bytes / 1024d) / 1024d);
        }
    }
}
