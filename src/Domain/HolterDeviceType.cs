/*
 * Kinds of Holter recording device the app distinguishes.
 */
namespace LiveCapture.Domain
{
    public enum HolterDeviceType
    {
        LiveCaptureMultiEcg,
        LiveCaptureDirectHolterEcg,
        LiveCaptureABPMHolter
    }
}
