// Stand-in for the ZXing.Net.Mobile library (NuGet ZXing.Net.Mobile, not served here): the
// scanner that src/DashboardDetail.xaml.cs and src/WebPageDetail.xaml.cs open. ZXing.Result comes
// from the served ZXing.Net. What the phone's camera reads is MobileBarcodeScanner.ScannedText.
using System.Text;
using System.Threading.Tasks;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        /// <summary>The text of the code in front of the camera; null or empty: the user cancels.</summary>
        public static string ScannedText { get; set; }

        public Task<Result> Scan()
        {
            string text = ScannedText;
            if (string.IsNullOrEmpty(text))
            {
                return Task.FromResult<Result>(null);
            }
            return Task.FromResult(new Result(text, Encoding.UTF8.GetBytes(text), null, BarcodeFormat.QR_CODE));
        }
    }
}
