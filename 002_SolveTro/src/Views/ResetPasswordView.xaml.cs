/*
 * A Xamarin.Forms password reset page that shows the status bar, turns on safe-area insets on iOS
 * and records the content's vertical position there. It swaps between paired action buttons while
 * a text entry has focus. Focus handlers are attached in OnAppearing and detached in
 * OnDisappearing with the same method groups, so returning to the page does not stack duplicate
 * handlers. Errors in the lifecycle methods and in most focus handlers are logged rather than
 * rethrown.
 */
using FormsControls.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordView : ContentPage, IAnimationPage
    {
        protected bool visibaleAnimatedLoading;
        /// <summary>
        /// Vertical offset of Content, read on iOS only; elsewhere it stays 0.
        /// EntryConfirmPassword_Unfocused animates back to this value.
        /// </summary>
        private double boundY;

        public IPageAnimation PageAnimation
        {
            // Builds a new slide animation on every read; with zero duration the transition shows
            // no visible motion.
            get
            {
                return new SlidePageAnimation
                {
                    Duration = AnimationDuration.Zero,
                    Subtype = AnimationSubtype.Default
                };
            }
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {

        }

        public void OnAnimationStarted(bool isPopAnimation)
        {

        }

        public ResetPasswordView()
        {
            InitializeComponent();       
            
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == "iOS")
                {
                    On<iOS>().SetUseSafeArea(true);
                    // Read after the safe area is enabled, so the stored offset includes any inset
                    // it adds.
                    boundY = Content.Bounds.Y;
                }
                // Removal in OnDisappearing only works because the same method groups are used
                // here.
                EntryLoginEmail.Focused += EntryLoginEmail_Focused;
                EntryLoginEmail.Unfocused += EntryLoginEmail_Unfocused;

                // The code, password and confirm entries share one handler pair that toggles the
                // update buttons.
                entryVerifyCode.Focused += Entry_Focused;
                entryVerifyCode.Unfocused += Entry_Unfocused;

                entryPassword.Focused += Entry_Focused;
                entryPassword.Unfocused += Entry_Unfocused;

                entryConfirmPassword.Focused += Entry_Focused;
                entryConfirmPassword.Unfocused += Entry_Unfocused;

            }
            catch(Exception ex) 
            {
                BraroLioQOderLogger.Error("OnAppearing On ResetPasswordView", ex);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Repeats the status bar and iOS safe-area setup from OnAppearing and reads boundY
                // again.
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == "iOS")
                {
                    On<iOS>().SetUseSafeArea(true);
                    boundY = Content.Bounds.Y;
                }
                EntryLoginEmail.Focused -= EntryLoginEmail_Focused;
                EntryLoginEmail.Unfocused -= EntryLoginEmail_Unfocused;
                entryVerifyCode.Focused -= Entry_Focused;
                entryVerifyCode.Unfocused -= Entry_Unfocused;

                entryPassword.Focused -= Entry_Focused;
                entryPassword.Unfocused -= Entry_Unfocused;

                entryConfirmPassword.Focused -= Entry_Focused;
                entryConfirmPassword.Unfocused -= Entry_Unfocused;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On ResetPasswordView", ex);
            }
        }

        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Adds 250 units of bottom margin to CrollMain and shows the button inside it
                // instead of the fixed btnUpdate; Entry_Unfocused reverses all three changes.
                CrollMain.Margin = new Thickness(0, 0, 0, 250);
                btnUpdateSrcollView.IsVisible = true;
                btnUpdate.IsVisible = false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Focused On PaymentView", ex);
            }
        }

        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                CrollMain.Margin = new Thickness(0);
                btnUpdateSrcollView.IsVisible = false;
                btnUpdate.IsVisible = true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Unfocused On PaymentView", ex);
            }
        }
        /// <summary>
        /// The email entry toggles its own reset button pair; unlike the other handlers it has no
        /// try/catch.
        /// </summary>
        private void EntryLoginEmail_Unfocused(object sender, FocusEventArgs e)
        {
            btnResetPasswordCrollView.IsVisible = false;
            btnResetPassword.IsVisible = true;
        }

        private void EntryLoginEmail_Focused(object sender, FocusEventArgs e)
        {
            btnResetPasswordCrollView.IsVisible = true;
            btnResetPassword.IsVisible = false;
        }

        private void EntryConfirmPassword_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                // Slides Content to y = -100 over 250 ms while keeping its size; the matching
                // unfocus handler moves it back to boundY.
                Content.LayoutTo(new Rectangle(0, -100, Content.Bounds.Width, Content.Bounds.Height), 250);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("EntryConfirmPassword_Focused On MenuView", ex);
            }
        }

        private void EntryConfirmPassword_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // On non-iOS platforms boundY is 0, so the content returns to the top edge.
                Content.LayoutTo(new Rectangle(0, boundY, Content.Bounds.Width, Content.Bounds.Height), 250);
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("EntryConfirmPassword_Unfocused On MenuView", ex);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }

    }
}
