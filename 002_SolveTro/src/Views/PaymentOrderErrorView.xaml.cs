/*
 * Code-behind for a payment error page that slides in with a short animation, shows the status bar
 * each time it appears and, on iOS, keeps content in the safe area. Setup failures are logged, not
 * thrown.
 */
using FormsControls.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentOrderErrorView : ContentPage, IAnimationPage
    {
        protected bool visibaleAnimatedLoading;

        /// <summary>
        /// Each read builds a new animation object.
        /// </summary>
        public IPageAnimation PageAnimation => new SlidePageAnimation()
        {
            Duration = AnimationDuration.Short,
            Subtype = AnimationSubtype.Default
        };

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public PaymentOrderErrorView()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // If this call throws, the iOS safe area step is skipped and only logged.
                Xamarin.Forms.DependencyService.Get<Contracts.Data.IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                }
            }
            catch (Exception ex)
            {
                Utility.Logs.BraroLioQOderLogger.Error("OnAppearing On PaymentOrderErrorView", ex);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press handled, so the page stays open.
            return true;
        }
    }
}
