// Stand-in for ZXing.Net.Mobile.Forms: a scanner view that reports the barcodes it is given, and a barcode view that shows its value.
using System.Windows.Input;
using Xamarin.Forms;
using ZXing.Common;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false);
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true);
        public static readonly BindableProperty ResultProperty = BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ScanResultCommandProperty = BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView), null);

        /// <summary>
        /// IsScanning and IsAnalyzing are stored only, so no camera opens and results arrive solely
        /// through RaiseScanResult.
        /// </summary>
        public bool IsScanning { get => (bool)GetValue(IsScanningProperty); set => SetValue(IsScanningProperty, value); }
        public bool IsAnalyzing { get => (bool)GetValue(IsAnalyzingProperty); set => SetValue(IsAnalyzingProperty, value); }
        public Result Result { get => (Result)GetValue(ResultProperty); set => SetValue(ResultProperty, value); }
        public ICommand ScanResultCommand { get => (ICommand)GetValue(ScanResultCommandProperty); set => SetValue(ScanResultCommandProperty, value); }

        public void RaiseScanResult(Result result)
        {
            Result = result;
            if (ScanResultCommand != null && ScanResultCommand.CanExecute(Result))
            {
                ScanResultCommand.Execute(Result);
            }
        }
    }

    public class ZXingBarcodeImageView : ContentView
    {
        public static readonly BindableProperty BarcodeValueProperty = BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
            propertyChanged: (b, o, n) => ((Label)((ZXingBarcodeImageView)b).Content).Text = (string)n);

        public ZXingBarcodeImageView()
        {
            // The value shows as plain text, and BarcodeFormat and BarcodeOptions are ignored
            // rather than rendered as an image.
            Content = new Label();
        }

        public string BarcodeValue { get => (string)GetValue(BarcodeValueProperty); set => SetValue(BarcodeValueProperty, value); }
        public BarcodeFormat BarcodeFormat { get; set; }
        public EncodingOptions BarcodeOptions { get; set; }
    }
}
