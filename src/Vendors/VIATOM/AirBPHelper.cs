/*
 * Constants for talking to the cuff blood-pressure monitor: the characteristic that commands are
 * written to, the full start-measurement frame, the codes of the other commands, and the device
 * status values.
 */
namespace LiveCapture.Vendors.VIATOM
{
    public class AirBPHelper
    {
        public const string WriteCharacteristicUuid = "8b00ace7-eb0b-49b0-bbe9-9aee0a26e1a3";
        const byte StartMeasureCommandCode = 0x04;
        /// <summary>
        /// The first byte of the frame is the start-measurement command code.
        /// </summary>
        public static byte[] StartMeasureCommand = { StartMeasureCommandCode, 0x00, 0x00, 0x00, 0x00, 0xEA, 0xC0 };

        const byte CurrentDeviceStatusCommandCode = 0x06;

        const byte MeasureResultCommandCode = 0x07;

        public enum DeviceStatus
        {
            StopPumping = 0x00,
            PumpAgain = 0x01,
            RemainStill = 0x02,
            NothingToDo = 0x03,
        };
    }
}
