/*
 * Serves as a full-screen loading page that cannot be left with the back button. When it appears,
 * it sets status bar visibility through IAppService and turns on the safe area on iOS. It then
 * calls AppSettings.InitApplication on a background task.
 */
using System;
using System.Threading.Tasks;
using SolveTro.Contracts.Data;
using SolveTro.Utility;
using SolveTro.Utility.Logs;
using FormsControls.Base;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShowFullAnimatedLoadingView : ContentPage, IAnimationPage
    {
        #region "Properties"
        #region IAnimationPage
        /// <summary>
        /// A new slide animation with default subtype and duration is built on each read.
        /// </summary>
        public IPageAnimation PageAnimation => new SlidePageAnimation { Subtype = default(AnimationSubtype), Duration = default(AnimationDuration) };

        #endregion

        #endregion

        public ShowFullAnimatedLoadingView()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "Android")
            {
                // The XAML backgroundScreen element is hidden only on Android.
                this.backgroundScreen.IsVisible = false;
            }
        }

        /// <summary>
        /// when backbutton is pressed will disable the action
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page stays open.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);

                if (Device.RuntimePlatform == "iOS")
                {
                    this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                }

                // The task is not awaited, so OnAppearing returns at once, and exceptions thrown
                // inside it do not reach the catch below.
                Task.Run(async () =>
                {
                    await Task.Delay(200);
                    AppSettings.InitApplication();
                    return;

                });
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On UpdateView", ex);
            }
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        /// <summary>
        /// Both animation callbacks only satisfy IAnimationPage and do nothing.
        /// </summary>
        public void OnAnimationFinished(bool isPopAnimation)
        {
        }
    }
}
