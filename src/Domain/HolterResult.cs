/*
 * Outcome of a holter device operation: a status code and, after file reads, patient, recording
 * time and output path.
 */
using System;

namespace LiveCapture.Domain
{
    public class HolterResult
    {
        public Codes Code { get; set; }
        public DateTime RecordingDate { get; set; } 
        public string PatientId { get; set; }
        public string PatientName { get; set; } 
        public string FilePath { get; set; }
        /// <summary>
        /// Unknown comes first, so a new HolterResult starts with Code set to Unknown.
        /// </summary>
        public enum Codes
        {
            Unknown,
            Ok,
            Cancelled,
            Error,
            NotConneted
        }
    }
}
