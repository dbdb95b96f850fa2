/*
 * Holds one blood-pressure reading: systolic, diastolic and mean pressure plus pulse, as
 * write-only integers stored in private fields.
 */
namespace LiveCapture.Vendors.VIATOM
{
    public class AirBpResult
    {
        private int _systolic;
        private int _diastolic;
        private int _mean;
        private int _pulse;

        public int Systolic { set => this._systolic = value; }
        public int Diastolic { set => this._diastolic = value; }
        public int Mean { set => this._mean = value; }
        public int Pulse { set => this._pulse = value; }
    }
}
