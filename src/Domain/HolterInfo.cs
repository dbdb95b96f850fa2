/*
 * Holds a holter recording's patient names, patient id and recording time, with no serialization
 * attributes.
 */
using System;

namespace LiveCapture.Domain
{
    public class HolterInfo
    {
        public string PatientFirstName { get; set; }
        public string PatientLastName { get; set; }
        public string PatientId { get; set; }
        public DateTime RecordingDateTime { get; set; }
    }
}
