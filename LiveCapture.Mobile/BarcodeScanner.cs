/*
 * Extends Prism navigation with a call that pushes the ZXing scanner page, waits for one scan
 * result and navigates back before returning it.
 */
using System.Threading.Tasks;
using Prism.Navigation;
using Xamarin.Forms;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace LiveCapture
{
    public static class BarcodeScanner
    {
        /// <summary>Opens the scanner page, waits for the first code it reads, closes it and returns the code.</summary>
        public static async Task<Result> NavigateToBarcodeScanner(this INavigationService navigationService)
        {
            var scanned = new TaskCompletionSource<Result>();
            var navigation = await navigationService.NavigateAsync(nameof(ZXingScannerPage));
            if (!navigation.Success) throw navigation.Exception;
            // The scanner is expected to be the main page right after navigation; if it is not,
            // this cast throws.
            var page = (ZXingScannerPage)Application.Current.MainPage;
            page.OnScanResult += result =>
            {
                // Scanning stops at the first result, and TrySetResult ignores any result that
                // arrives later, so the task completes only once.
                page.IsScanning = false;
                scanned.TrySetResult(result);
            };
            var code = await scanned.Task;
            await navigationService.GoBackAsync();
            return code;
        }
    }
}
