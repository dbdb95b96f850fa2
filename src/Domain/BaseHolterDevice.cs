/*
 * Base for holter devices that stores the name, device type and image path given to the
 * constructor, and leaves initialization and file retrieval to subclasses.
 */
using LiveCapture.Interfaces;
using System.Threading.Tasks;

namespace LiveCapture.Domain
{
    public abstract class BaseHolterDevice : IHolterDevice
    {
        protected BaseHolterDevice(string name, HolterDeviceType type, string imageSource)
        {
            Name = name;
            Type = type;
            ImageSource = imageSource;
        }

        public string Name { get; set; }

        public HolterDeviceType Type { get; set; }

        public string ImageSource { get; set; }

        public abstract Task<HolterResult> GetHolterFileAsync();

        public abstract Task<HolterResult> InitializeAsync(User patient);
    }
}
