/*
 * Code-behind for a Xamarin.Forms page that holds a login form and a sign-up form, with the view
 * model taken from the page's BindingContext. While the page is shown, focusing any entry adds a
 * bottom margin to that form's scroll view and swaps the form's fixed button for a copy inside the
 * scroll view; losing focus undoes both. The focus handlers are attached in OnAppearing and
 * detached in OnDisappearing, so the two lists must stay in step. The TextChanged handlers only
 * clear the view model's per-field error flags, and the hardware back button is swallowed.
 */
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels;
using FormsControls.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// Null when BindingContext is not a SignInViewModel, so every handler that reads it checks
        /// for null first.
        /// </summary>
        SignInViewModel model;
        /// <summary>
        /// A new animation object is built on every read; with a zero duration the slide transition
        /// is effectively instant.
        /// </summary>
        public IPageAnimation PageAnimation => new SlidePageAnimation() { Duration = AnimationDuration.Zero, Subtype = AnimationSubtype.Default };
        /// <summary>
        /// Empty because nothing needs to happen when a transition ends; the method exists to
        /// satisfy IAnimationPage.
        /// </summary>
        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        /// <summary>
        /// Empty for the same reason: no work is done when a transition starts.
        /// </summary>
        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public SignInView()
        {
            InitializeComponent();
            // The cast runs after InitializeComponent so it sees the BindingContext the loaded
            // markup set, if any.
            model = BindingContext as SignInViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                // If this call throws, the catch logs it and none of the subscriptions below are
                // made, so focus changes would stop moving the layout.
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Xamarin.Forms.Device.RuntimePlatform == Xamarin.Forms.Device.iOS)
                {
                    // Only iOS gets the safe-area setting, which keeps the page content inside the
                    // device's safe insets.
                    On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
                }
                // The two login entries get their own handler pair because they move CrollLogin
                // and the login buttons, not the sign-up ones.
                entryLoginEmail.Focused += EntryLogin_Focused;
                entryLoginEmail.Unfocused += EntryLogin_Unfocused;
                entryLoginPassword.Focused += EntryLogin_Focused;
                entryLoginPassword.Unfocused += EntryLogin_Unfocused;


                // All ten sign-up entries share one Focused/Unfocused pair, so they all toggle the
                // same scroll view and buttons.
                entryFirstName.Focused += Entry_Focused;
                entryFirstName.Unfocused += Entry_Unfocused;
                entryLastName.Focused += Entry_Focused;
                entryLastName.Unfocused += Entry_Unfocused;
                entryEmail.Focused += Entry_Focused;
                entryEmail.Unfocused += Entry_Unfocused;
                entryPassword.Focused += Entry_Focused;
                entryPassword.Unfocused += Entry_Unfocused;
                entryConfirmPassword.Focused += Entry_Focused;
                entryConfirmPassword.Unfocused += Entry_Unfocused;
                entryPhone.Focused += Entry_Focused;
                entryPhone.Unfocused += Entry_Unfocused;
                entryAddress.Focused += Entry_Focused;
                entryAddress.Unfocused += Entry_Unfocused;
                entryCity.Focused += Entry_Focused;
                entryCity.Unfocused += Entry_Unfocused;
                entryState.Focused += Entry_Focused;
                entryState.Unfocused += Entry_Unfocused;
                entryZipCode.Focused += Entry_Focused;
                entryZipCode.Unfocused += Entry_Unfocused;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("OnAppearing On SignInView", ex); }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // Mirrors OnAppearing exactly. OnAppearing runs on every show, so without this
                // each return to the page would add another subscription and one focus would run
                // the handler once per subscription. Any entry added there must also be removed
                // here.
                entryLoginEmail.Focused -= EntryLogin_Focused;
                entryLoginEmail.Unfocused -= EntryLogin_Unfocused;
                entryLoginPassword.Focused -= EntryLogin_Focused;
                entryLoginPassword.Unfocused -= EntryLogin_Unfocused;


                entryFirstName.Focused -= Entry_Focused;
                entryFirstName.Unfocused -= Entry_Unfocused;
                entryLastName.Focused -= Entry_Focused;
                entryLastName.Unfocused -= Entry_Unfocused;
                entryEmail.Focused -= Entry_Focused;
                entryEmail.Unfocused -= Entry_Unfocused;
                entryPassword.Focused -= Entry_Focused;
                entryPassword.Unfocused -= Entry_Unfocused;
                entryConfirmPassword.Focused -= Entry_Focused;
                entryConfirmPassword.Unfocused -= Entry_Unfocused;
                entryPhone.Focused -= Entry_Focused;
                entryPhone.Unfocused -= Entry_Unfocused;
                entryAddress.Focused -= Entry_Focused;
                entryAddress.Unfocused -= Entry_Unfocused;
                entryCity.Focused -= Entry_Focused;
                entryCity.Unfocused -= Entry_Unfocused;
                entryState.Focused -= Entry_Focused;
                entryState.Unfocused -= Entry_Unfocused;
                entryZipCode.Focused -= Entry_Focused;
                entryZipCode.Unfocused -= Entry_Unfocused;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("OnAppearing On SignInView", ex); }
        }
        /// <summary>
        /// Sets a 250-unit bottom margin on CrollMain and shows btnSignUpCrollView in place of
        /// btnSignUp while a sign-up entry has focus.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                CrollMain.Margin = new Thickness(0, 0, 0, 250);
                btnSignUpCrollView.IsVisible = true;
                btnSignUp.IsVisible = false;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("Entry_Focused On PaymentView", ex); }
        }
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Thickness(0) sets all four sides to 0, not back to any margin given in markup.
                CrollMain.Margin = new Thickness(0);
                // Reverses the swap, so only one of the two sign-up buttons is visible at a time.
                btnSignUpCrollView.IsVisible = false;
                btnSignUp.IsVisible = true;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("Entry_Unfocused On PaymentView", ex); }
        }
        /// <summary>
        /// Same pattern as Entry_Focused, applied to CrollLogin, btnLoginScrollView and btnLogin
        /// for the login entries.
        /// </summary>
        private void EntryLogin_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                CrollLogin.Margin = new Thickness(0, 0, 0, 250);
                btnLoginScrollView.IsVisible = true;
                btnLogin.IsVisible = false;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("Entry_Focused On PaymentView", ex); }
        }
        private void EntryLogin_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                // Restores the login scroll view to zero margin and brings back the fixed login
                // button.
                CrollLogin.Margin = new Thickness(0);
                btnLoginScrollView.IsVisible = false;
                btnLogin.IsVisible = true;
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("Entry_Unfocused On PaymentView", ex); }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button does not
            // leave this page.
            return true;
        }


        private void entryFirstName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Each TextChanged handler follows this rule: a set error flag is cleared once the
                // field holds any text, and nothing here ever sets a flag. For example, with
                // HasErrorFirstName true, typing "A" clears it; deleting back to "" does not raise
                // it again.
                if (model != null && model.HasErrorFirstName && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorFirstName = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryFirstName_TextChanged On SignInViewModel", ex); }
        }

        private void entryLastName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The null check on model keeps this safe when BindingContext is not a
                // SignInViewModel; in that case typing has no effect.
                if (model != null && model.HasErrorLastName && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorLastName = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryLastName_TextChanged On SignInViewModel", ex); }
        }

        private void entryEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Only the email flag is touched here; whether the text is a valid address is not
                // checked, just that it is non-empty.
                if (model != null && model.HasErrorEmail && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorEmail = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryEmail_TextChanged On SignInViewModel", ex); }
        }
        private void entryPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears only HasErrorPassword; a mismatch with the confirmation field is not
                // re-evaluated when this text changes.
                if (model != null && model.HasErrorPassword && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorPassword = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryPassword_TextChanged On SignInViewModel", ex); }
        }

        private void entryConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Likewise clears only HasErrorConfirmPassword on any non-empty text, even if it
                // differs from the password.
                if (model != null && model.HasErrorConfirmPassword && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorConfirmPassword = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryConfirmPassword_TextChanged On SignInViewModel", ex); }
        }

        private void entryPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty text, whatever its digits or format, clears the phone error.
                if (model != null && model.HasErrorPhone && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorPhone = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryPhone_TextChanged On SignInViewModel", ex); }
        }

        private void entryAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the address error as soon as the field holds text.
                if (model != null && model.HasErrorAddress && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorAddress = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryAddress_TextChanged On SignInViewModel", ex); }
        }

        private void entryCity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the city error as soon as the field holds text.
                if (model != null && model.HasErrorCity && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorCity = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryCity_TextChanged On SignInViewModel", ex); }
        }

        private void entryState_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the state error as soon as the field holds text.
                if (model != null && model.HasErrorState && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorState = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryState_TextChanged On SignInViewModel", ex); }
        }

        private void entryZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty text clears the zip code error; its length and digits are not
                // checked here.
                if (model != null && model.HasErrorZipCode && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorZipCode = false;
                }
            }
            catch (Exception ex) { BraroLioQOderLogger.Error("entryZipCode_TextChanged On SignInViewModel", ex); }
        }

        private void btnSignUpCrollView_Clicked(object sender, EventArgs e)
        {
            // With no SignInViewModel the click does nothing.
            if (model != null)
            {
                // Passes null as the argument to SignUp. Unlike the other handlers, exceptions
                // thrown from SignUp are not caught here.
                model.SignUp(null);
            }
        }
    }
}
