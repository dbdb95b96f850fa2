namespace LiveCaptureCommons.MIR
{
    /// <summary>A spirometer found while searching.</summary>
    public class MirDeviceInfo
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }

    /// <summary>A spirometer the phone is connected to.</summary>
    public class MirBtDevice
    {
        public MirDeviceInfo Info { get; set; }
    }

    /// <summary>What the spirometer service reports to the page that uses it.</summary>
    public interface ISpirobankCallbak
    {
        void DeviceDiscovered(MirDeviceInfo deviceInfo);
        void DeviceConnected(MirBtDevice btDevice);
    }

    /// <summary>The phone's spirometer service.</summary>
    public interface ISpirobankSmart
    {
    }
}

namespace LiveCaptureCommons.Bluetooth
{
    /// <summary>A Bluetooth device found near the phone.</summary>
    public class BTDevice
    {
        public string Name { get; set; }
        public string Address { get; set; }
    }
}
