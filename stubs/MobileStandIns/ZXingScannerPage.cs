// Stand-in for ZXing.Net.Mobile's scanner page (not served here): the phone's camera is replaced
// by ScanFrame, which a host or a test feeds with a picture; ZXing.Net decodes it and the page
// raises OnScanResult for a code it finds.
using System;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerPage : ContentPage
    {
        public delegate void ScanResultDelegate(Result result);

        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; } = true;

        /// <summary>Decodes one camera frame of 32-bit RGBA pixels.</summary>
        public Result ScanFrame(byte[] rgba, int width, int height)
        {
            if (!IsScanning) return null;
            var source = new RGBLuminanceSource(rgba, width, height, RGBLuminanceSource.BitmapFormat.RGBA32);
            var result = new BarcodeReaderGeneric { Options = { TryHarder = true } }.Decode(source);
            if (result != null) OnScanResult?.Invoke(result);
            return result;
        }
    }
}
