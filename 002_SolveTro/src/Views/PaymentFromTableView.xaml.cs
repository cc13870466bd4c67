/*
 * Code-behind for a payment page with card, phone and address entries plus Apple Pay and Google
 * Pay sections. OnAppearing attaches one pair of focus handlers to every entry, and OnDisappearing
 * removes the same pairs. While an entry has focus, the three scroll areas get a 250-unit bottom
 * margin, and each fixed pay button is swapped for its copy inside the scroll view. TextChanged
 * handlers clear the view model's error flags once input passes simple length checks. Radio-button
 * changes pass the chosen label to the view model's SelectPaymentMethod.
 */
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;
using FormsControls.Base;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentFromTableView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// View model taken from the XAML BindingContext in the constructor. It stays null if the
        /// context is not a PaymentFromTableViewModel, and every handler checks it before use.
        /// </summary>
        ViewModels.PaymentFromTableViewModel model;

        /// <summary>
        /// A new slide animation is built on each read of the property, with the short duration and
        /// default subtype.
        /// </summary>
        public IPageAnimation PageAnimation => new SlidePageAnimation
        {
            Duration = AnimationDuration.Short,
            Subtype = AnimationSubtype.Default,
        };

        /// <summary>
        /// Left empty: the page needs no work when the animation ends.
        /// </summary>
        public void OnAnimationFinished(bool isPopAnimation)
        {

        }

        /// <summary>
        /// Left empty: the page needs no work when the animation starts.
        /// </summary>
        public void OnAnimationStarted(bool isPopAnimation)
        {

        }
        
        public PaymentFromTableView()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the BindingContext is assigned by the
            // XAML during that call.
            model = BindingContext as ViewModels.PaymentFromTableViewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            try
            {
                // Shows the status bar through the platform service resolved from
                // DependencyService.
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);


                // The safe-area setting applies only on iOS, so the page content stays clear of
                // notches and home indicators.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    this.On<iOS>().SetUseSafeArea(true);
                }

                // Every entry shares the same two handlers, so focusing any field changes the
                // whole layout in the same way.
                entryCardName.Focused += Entry_Focused;
                entryCardName.Unfocused += Entry_Unfocused;

                entryCardNumber.Focused += Entry_Focused;
                entryCardNumber.Unfocused += Entry_Unfocused;

                entryExpDate.Focused += Entry_Focused;
                entryExpDate.Unfocused += Entry_Unfocused;

                entryCVV.Focused += Entry_Focused;
                entryCVV.Unfocused += Entry_Unfocused;

                entryZipCode.Focused += Entry_Focused;
                entryZipCode.Unfocused += Entry_Unfocused;

                entryPhone.Focused += Entry_Focused;
                entryPhone.Unfocused += Entry_Unfocused;

                entryAddress.Focused += Entry_Focused;
                entryAddress.Unfocused += Entry_Unfocused;

                entryPhoneApplePay.Focused += Entry_Focused;
                entryPhoneApplePay.Unfocused += Entry_Unfocused;

                entryPhoneGooglePay.Focused += Entry_Focused;
                entryPhoneGooglePay.Unfocused += Entry_Unfocused;

                // The scroll-view copies of the Apple Pay and Google Pay buttons start hidden;
                // they appear only while an entry has focus.
                btnApplePay_ScrollView.IsVisible = false;
                btnGooglePay_ScrollView.IsVisible = false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On PaymentFromTableView", ex);
            }
        }

        private void Entry_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                // The 250-unit bottom margin leaves room below the content, presumably for the
                // on-screen keyboard, so the lower fields and the in-scroll pay button can still
                // be scrolled into view.
                ScrollMain.Margin = new Thickness(0, 0, 0, 250);
                // The pay button is swapped into the scroll view so it moves with the content
                // instead of staying fixed at the bottom.
                btnPayScrollView.IsVisible = true;
                btnPay.IsVisible = false;

                ScrollApplePay.Margin = new Thickness(0, 0, 0, 250);
                btnApplePay_ScrollView.IsVisible = true;
                btnApplePay.IsVisible = false;

                ScrollGooglePay.Margin = new Thickness(0, 0, 0, 250);
                btnGooglePay_ScrollView.IsVisible = true;
                btnGooglePay.IsVisible = false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Focused On PaymentFromTableView", ex);
            }
        }

        private void Entry_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                // Undoes every change made in Entry_Focused: each margin returns to zero and each
                // fixed pay button is shown again.
                ScrollMain.Margin = new Thickness(0);
                btnPayScrollView.IsVisible = false;
                btnPay.IsVisible = true;

                ScrollApplePay.Margin = new Thickness(0);
                btnApplePay_ScrollView.IsVisible = false;
                btnApplePay.IsVisible = true;

                ScrollGooglePay.Margin = new Thickness(0);
                btnGooglePay_ScrollView.IsVisible = false;
                btnGooglePay.IsVisible = true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Unfocused On PaymentFromTableView", ex);
            }
        }

        /// <summary>
        /// Removes exactly the subscriptions added in OnAppearing. Without this, each return to the
        /// page would add another pair, and every focus change would then run the handlers more
        /// than once.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();

                entryCardName.Focused -= Entry_Focused;
                entryCardName.Unfocused -= Entry_Unfocused;

                entryCardNumber.Focused -= Entry_Focused;
                entryCardNumber.Unfocused -= Entry_Unfocused;

                entryExpDate.Focused -= Entry_Focused;
                entryExpDate.Unfocused -= Entry_Unfocused;

                entryCVV.Focused -= Entry_Focused;
                entryCVV.Unfocused -= Entry_Unfocused;

                entryZipCode.Focused -= Entry_Focused;
                entryZipCode.Unfocused -= Entry_Unfocused;

                entryPhone.Focused -= Entry_Focused;
                entryPhone.Unfocused -= Entry_Unfocused;

                entryAddress.Focused -= Entry_Focused;
                entryAddress.Unfocused -= Entry_Unfocused;

                entryPhoneApplePay.Focused -= Entry_Focused;
                entryPhoneApplePay.Unfocused -= Entry_Unfocused;

                entryPhoneGooglePay.Focused -= Entry_Focused;
                entryPhoneGooglePay.Unfocused -= Entry_Unfocused;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnDisappearing On PaymentFromTableView", ex);
            }
        }

        /// <summary>
        /// Returning true marks the hardware back press as handled, so it does not pop this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Clears the name error as soon as any text is entered; deleting every character does not
        /// set the error again here.
        /// </summary>
        private void entryCardName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (model != null &&
                    model.HasErrorCardName &&
                    !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorCardName = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCardName_TextChanged On PaymentFromTableView", ex);
            }
        }

        private void entryCardNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // A card number clears its error only at 13 or more characters. A 12-character
                // entry leaves the flag set, and the 13th character clears it.
                if (model != null &&
                model.HasErrorCardNumber &&
                !string.IsNullOrEmpty(e.NewTextValue) &&
                e.NewTextValue.Length >= 13)
                {
                    model.HasErrorCardNumber = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCardNumber_TextChanged On PaymentFromTableView", ex);
            }
        }

        private void entryExpDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The expiry clears its error only at exactly 4 characters. For example, a
                // four-digit value clears it, while a five-character value with a separator does
                // not.
                if (model != null &&
                model.HasErrorExpDate &&
                !string.IsNullOrEmpty(e.NewTextValue) &&
                e.NewTextValue.Length == 4)
                {
                    model.HasErrorExpDate = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryExpDate_TextChanged On PaymentFromTableView", ex);
            }
        }

        private void entryCVV_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the CVV error on any non-empty input; no length is checked here.
                if (model != null &&
                model.HasErrorCVV &&
                !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorCVV = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCVV_TextChanged On PaymentFromTableView", ex);
            }
        }

        private void entryZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the zip code error on any non-empty input.
                if (model != null &&
                model.HasErrorZipCode &&
                !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorZipCode = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCVV_TextChanged On PaymentFromTableView", ex);
            }
        }

        private void entryPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Clears the phone error on any non-empty input. The address entry and the two
                // wallet phone entries have no TextChanged handler in this code.
                if (model != null &&
                model.HasErrorPhone &&
                !string.IsNullOrEmpty(e.NewTextValue))
                {
                    model.HasErrorPhone = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryPhone_TextChanged On PaymentFromTableView", ex);
            }
        }

        void SfRadioButton_StateChanged(System.Object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            // Skips the work when no view model is bound.
            if (model == null) return;
            // IsChecked is nullable, and only a definite true is acted on. When the selection
            // moves, the button losing it reports false and is ignored, so each switch causes one
            // SelectPaymentMethod call.
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value)
                {
                    // The label text of the checked radio button is what identifies the chosen
                    // payment method to the view model.
                    model.SelectPaymentMethod(((sender as Syncfusion.XForms.Buttons.SfRadioButton)).Text);
                }
            }
        }
    }
}
