/*
 * Runs a barcode scanner view only while this page is on screen. Appearing shows the status bar,
 * turns on the iOS safe area and starts scanning and analysis, and disappearing stops both. Errors
 * in either step are logged, not thrown.
 */
using System;
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanQRCodeView : ContentPage, FormsControls.Base.IAnimationPage
    {
        protected bool visibaleAnimatedLoading;

        /// <summary>
        /// A new short slide animation is built on each read.
        /// </summary>
        public FormsControls.Base.IPageAnimation PageAnimation => new FormsControls.Base.SlidePageAnimation()
        {
            Duration = FormsControls.Base.AnimationDuration.Short,
            Subtype = FormsControls.Base.AnimationSubtype.Default
        };

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanQRCodeView"/> class.
        /// </summary>
        public ScanQRCodeView()
        {
            InitializeComponent();
        }
        #endregion

        #region Override Events
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // If this call throws, the remaining steps are skipped and scanning does not
                // start.
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == Device.iOS)
                {    
                    On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                }
                // Both flags are set as a pair, and OnDisappearing clears the same pair.
                BarcodeScanView.IsScanning = true;
                BarcodeScanView.IsAnalyzing = true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On ScanQRCodeView", ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                 // Scanning resumes only when OnAppearing runs again.
                 BarcodeScanView.IsScanning = false;
                 BarcodeScanView.IsAnalyzing = false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnDisappearing On ScanQRCodeView", ex);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // close this page.
            return true;
        }

        #endregion
    }
}
