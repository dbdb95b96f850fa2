// The windows that start SELNEZO and ECGMAC recordings import these namespaces, which hold no
// types of their own in this version: the device helpers live in LiveCapture.Helpers.
namespace LiveCapture.Helpers.ECGMAC { }
namespace LiveCapture.Helpers.ECGMACTracker { }
namespace LiveCapture.Helpers.SELNEZO { }
