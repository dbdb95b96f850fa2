/*
 * Asynchronous contract for a Holter device: prepare it for a patient and retrieve its file.
 */
using System.Threading.Tasks;

namespace LiveCapture.Interfaces
{
    public interface IHolterDevice
    {
        Task<Domain.HolterResult> InitializeAsync(Domain.User patient);
        Task<Domain.HolterResult> GetHolterFileAsync();
    }
}
