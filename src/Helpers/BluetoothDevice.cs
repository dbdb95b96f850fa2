/*
 * Holds a Bluetooth device's name, raw address bytes and pairing flag.
 */
namespace LiveCapture.Helpers
{
    public class BluetoothDevice
    {
        public string Name { get; set; }
        public byte[] Address { get; set; }
        public bool Paired { get; set; }
    }
}
