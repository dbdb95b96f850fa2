/*
 * Holds the Bluetooth name matched for this oximeter and two raw command byte arrays; the arrays
 * are public static and mutable, so changing their contents affects every later use.
 */
namespace LiveCapture.Vendors.SOLDADEX
{
    public class Oxy10Helper
    {
        /// <summary>
        /// The constant Oxy 10 Bluetooth name.
        /// </summary>
        public const string Oxy10BluetoothName = "PC-60NW";

        /// <summary>
        /// The enable active sending data command.
        /// </summary>
        public static byte[] EnableActiveSendingCommand = { 0xF0, 0x04, 0x02, 0x08, 0x0F, 0x2B };

        /// <summary>
        /// The heart beat commands.
        /// </summary>
        public static byte[] HeartBeatCommands = { 0xF0, 0x44, 0x00, 0x44 };
    }
}
