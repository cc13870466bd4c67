/*
 * Each time it appears, this page asks the platform app service to show the status bar and, on
 * iOS, keeps content inside the safe area, logging any failure. It also supplies a slide animation
 * for push and pop and blocks the hardware back button.
 */
using System;
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TypeOrderView : ContentPage, FormsControls.Base.IAnimationPage
    {

        public TypeOrderView()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A failed service lookup or call is logged here rather than thrown out of the
            // lifecycle callback.
            try
            {
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    On<iOS>().SetUseSafeArea(true);
                }
            }
            catch (Exception e)
            {
                BraroLioQOderLogger.Error("OnAppearing On TypeOrderView", e);
            }
        }


        #region Property Animation Page
        /// <summary>
        /// Each read of this property builds a new animation with default duration and subtype.
        /// </summary>
        public FormsControls.Base.IPageAnimation PageAnimation => new FormsControls.Base.SlidePageAnimation()
        { Duration = default(FormsControls.Base.AnimationDuration), Subtype = FormsControls.Base.AnimationSubtype.Default };

        // Called when Animation for Page push or pop is finished
        public void OnAnimationFinished(bool isPopAnimation) { }
        // Called when Animation for Page push or pop is started
        public void OnAnimationStarted(bool isPopAnimation) { }
        #endregion
        /// <summary>
        /// Returning true marks the back press as handled, so the hardware back button does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
