using LiveCapture.Helpers;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace LiveCapture.Domain
{
    /// <summary>
    /// A downloaded recording waiting in the upload queue. It is saved as a .obj file next to its
    /// archive, so an upload that did not finish is queued again on the next start.
    /// </summary>
    [DataContract]
    public class HolterFile : INotifyPropertyChanged
    {
        private Constants.UploadState _state;
        private HolterFileUploader _uploader;

        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember]
        public string PatientId { get; set; }

        [DataMember]
        public DateTime RecordingDateTime { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember]
        public string FileLengthString { get; set; }

        [DataMember]
        public User User { get; set; }

        [DataMember]
        public HolterDeviceType DeviceType { get; set; }

        [DataMember]
        public Constants.UploadState State
        {
            get { return _state; }
            set
            {
                _state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
        }

        public HolterFileUploader Uploader
        {
            get { return _uploader ?? (_uploader = new HolterFileUploader(this)); }
        }
    }
}
