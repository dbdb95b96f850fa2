/*
 * Adapts the Beneware ABPM helper dialogs to the holter device contract. Each dialog runs on a
 * thread-pool task, and its status enum is translated into a HolterResult code. InitializeAsync
 * passes the patient to the init dialog. GetHolterFileAsync runs the read dialog but fills in no
 * file path or patient fields.
 */
using LiveCapture.Helpers;
using System.Threading.Tasks;

namespace LiveCapture.Domain
{
    public class BenewareABPMHolterDevice : BaseHolterDevice
    {
        public BenewareABPMHolterDevice() : base("Live Capture ABPM Holter", HolterDeviceType.LiveCaptureABPMHolter, "/Resources/ic_beneware_abpm.png") { }

        public override Task<HolterResult> InitializeAsync(User patient)
        {
            return Task.Run(() =>
            {
                var result = new HolterResult();
                var initializeResponse = BenewareABPMHelper.HolterInitDialog(patient);

                // SUCCESS maps to Ok and CANCEL to Cancelled; DLL_ERROR, UNKNOWN and any other
                // value map to Error.
                switch (initializeResponse)
                {
                    case BenewareABPMHelper.InitStatus.SUCCESS:
                        result.Code = HolterResult.Codes.Ok;
                        break;
                    case BenewareABPMHelper.InitStatus.CANCEL:
                        result.Code = HolterResult.Codes.Cancelled;
                        break;
                    case BenewareABPMHelper.InitStatus.DLL_ERROR:
                    case BenewareABPMHelper.InitStatus.UNKNOWN:
                    default:
                        result.Code = HolterResult.Codes.Error;
                        break;
                }

                return result;
            });
        }

        public override Task<HolterResult> GetHolterFileAsync()
        {
            // Task.Run with an async lambda unwraps to a Task<HolterResult>, so awaiting the
            // returned task waits until the read dialog has finished.
            return Task.Run(async () =>
            {
                Logger.Info("Enter");

                var result = new HolterResult();
                var readDataResponse = await BenewareABPMHelper.ReadDataDialog();

                switch (readDataResponse)
                {
                    // No code is assigned on success, so Code keeps its default, Unknown, which is
                    // the first member of HolterResult.Codes.
                    case BenewareABPMHelper.ReadDataStatus.SUCCESS:
                        break;
                    case BenewareABPMHelper.ReadDataStatus.CANCEL:
                        result.Code = HolterResult.Codes.Cancelled;
                        break;
                    case BenewareABPMHelper.ReadDataStatus.UNKNOWN:
                    case BenewareABPMHelper.ReadDataStatus.DLL_ERROR:
                    default:
                        result.Code = HolterResult.Codes.Error;
                        break;
                }
                return result;
            });
        }
    }
}
