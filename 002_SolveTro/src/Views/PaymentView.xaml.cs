/*
 * Code-behind for the payment page. On each appearing it rechecks the view model's pickup time
 * against server time on a background task, wires focus handlers on the card, Apple Pay and Google
 * Pay entries, and fills the store name, address, phone and map. Focusing any wired entry adds a
 * 250-unit bottom margin to all three scroll views and swaps each pay button for its in-scroll
 * copy; unfocusing undoes both. OnDisappearing removes the same handlers, so subscriptions do not
 * pile up across visits. Text-changed handlers clear the view model's error flags once input looks
 * plausible, and the pickup-time picker handlers push the chosen day and time back into the view
 * model.
 */
using SolveTro.ControlUI;
using SolveTro.Contracts.Data;
using SolveTro.Utility;
using SolveTro.Utility.Common;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels;
using FormsControls.Base;
using Prism.Events;
using Syncfusion.SfPicker.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SolveTro.Views
{
    public partial class PaymentView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// A new SlidePageAnimation is built on every read of this property, each time with the
        /// default duration and subtype.
        /// </summary>
        public IPageAnimation PageAnimation => new SlidePageAnimation()
        {
            Duration = default(AnimationDuration),
            Subtype = AnimationSubtype.Default
        };

        #region Animation
        /// <summary>
        /// Required by IAnimationPage; the page does nothing when its slide animation starts or
        /// finishes.
        /// </summary>
        public void OnAnimationFinished(bool isPopAnimation)
        {
        }
        public void OnAnimationStarted(bool isPopAnimation)
        {
        }
        #endregion

        /// <summary>
        /// Handlers check this for null before use, because the cast in the constructor yields null
        /// when the binding context is missing or of another type.
        /// </summary>
        private ViewModels.PaymentViewModel model;
        public PaymentView()
        {
            InitializeComponent();
            // The constructor assigns no BindingContext itself, so this picks up whatever
            // InitializeComponent set, or null if that is not a PaymentViewModel.
            this.model = BindingContext as ViewModels.PaymentViewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                // Only on iOS is the page laid out inside the device's safe-area insets.
                if (Device.RuntimePlatform == "iOS")
                {
                    this.On<iOS>().SetUseSafeArea(true);
                }
                if (this.model != null)
                {
                    // The server-time refresh and pickup-time check run on a thread-pool task, so
                    // OnAppearing returns without waiting; exceptions thrown inside the task do
                    // not reach the surrounding catch.
                    Task.Run(() =>
                    {
                        Utility_Common.InitDateTimeFromServer();
                        // The cutoff is server time plus AppSettings.TimeForPickUpFromCurrentTime
                        // minutes with the whole seconds removed. Example: server time 10:15:42
                        // and a setting of 30 give a cutoff of 10:45:00; a ReceivedDate of 10:40
                        // is earlier, so the default pickup time is restored, while 11:00 is kept
                        // and only refreshed.
                        if (this.model.ReceivedDate < Utility_Common.DateTimeServer.AddMinutes(AppSettings.TimeForPickUpFromCurrentTime).AddSeconds(Utility_Common.DateTimeServer.Second * -1))
                        {
                            this.model.SetPickupTimeDefault();
                        }
                        else
                        {
                            this.model.RefreshPickupTime();
                        }
                    });
                }

                // For scroll Payment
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

                // For scroll ApplePay
                entryPhoneApplePay.Focused += Entry_Focused;
                entryPhoneApplePay.Unfocused += Entry_Unfocused;
                entryEmailApplePay.Focused += Entry_Focused;
                entryEmailApplePay.Unfocused += Entry_Unfocused;

                // For scroll GooglePay
                entryEmailGooglePay.Focused += Entry_Focused;
                entryEmailGooglePay.Unfocused += Entry_Unfocused;
                entryPhoneGooglePay.Focused += Entry_Focused;
                entryPhoneGooglePay.Unfocused += Entry_Unfocused;

                // Both in-scroll wallet buttons start hidden on each appearing; Entry_Focused
                // shows them again.
                this.btnApplePay_ScrollView.IsVisible = false;
                this.btnGooglePay_ScrollView.IsVisible = false;

                // SetDataMap is async void and is not awaited, so the store panel and map can fill
                // in after OnAppearing has returned.
                SetDataMap();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On PaymentView", ex);
            }
        }

        /// <summary>
        /// Every wired entry shares this handler, so focusing any single field, even one on the
        /// Apple Pay layout, changes all three layouts at once: each scroll view gets a 250-unit
        /// bottom margin and each fixed pay button is replaced by its in-scroll copy.
        /// </summary>
        private void Entry_Focused(object sender, FocusEventArgs e)
        {
            try
            {
                ScrollMain.Margin = new Thickness(0, 0, 0, 250);
                btnPayScrollView.IsVisible = true;
                btnPay.IsVisible = false;

                // For ApplePay
                ScrollApplePay.Margin = new Thickness(0, 0, 0, 250);
                btnApplePay_ScrollView.IsVisible = true;
                btnApplePay.IsVisible = false;

                // For GooglePay
                ScrollGooglePay.Margin = new Thickness(0, 0, 0, 250);
                btnGooglePay_ScrollView.IsVisible = true;
                btnGooglePay.IsVisible = false;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Focused On PaymentView", ex);
            }
        }

        /// <summary>
        /// Reverses Entry_Focused: margins return to zero and the fixed pay buttons reappear. When
        /// focus moves straight from one entry to another, both events fire, and the final layout
        /// follows whichever event arrives last.
        /// </summary>
        private void Entry_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                ScrollMain.Margin = new Thickness(0);
                btnPayScrollView.IsVisible = false;
                btnPay.IsVisible = true;

                // For ApplePay
                ScrollApplePay.Margin = new Thickness(0);
                btnApplePay_ScrollView.IsVisible = false;
                btnApplePay.IsVisible = true;

                // For GooglePay
                ScrollGooglePay.Margin = new Thickness(0);
                btnGooglePay_ScrollView.IsVisible = false;
                btnGooglePay.IsVisible = true;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("Entry_Unfocused On PaymentView", ex);
            }
        }

        /// <summary>
        /// Removes each of the 22 subscriptions OnAppearing added; without this, every return to
        /// the page would attach another copy and each focus change would run the handlers
        /// repeatedly.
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
                entryEmailApplePay.Focused -= Entry_Focused;
                entryEmailApplePay.Unfocused -= Entry_Unfocused;

                entryEmailGooglePay.Focused -= Entry_Focused;
                entryEmailGooglePay.Unfocused -= Entry_Unfocused;
                entryPhoneGooglePay.Focused -= Entry_Focused;
                entryPhoneGooglePay.Unfocused -= Entry_Unfocused;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnDisappearing On PaymentView", ex);
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back button, so on Android it does not pop this
        /// page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Any non-empty text clears the card-name error; these text handlers only clear flags, and
        /// nothing in this file sets them.
        /// </summary>
        private void entryCardName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (this.model != null && this.model.HasErrorCardName && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    this.model.HasErrorCardName = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCardName_TextChanged On PaymentViewModel", ex);
            }
        }

        private void entryCardNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The card-number error clears only at 13 or more characters: a 12-character entry
                // keeps the error, and the 13th character clears it.
                if (this.model != null && this.model.HasErrorCardNumber && !string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length >= 13)
                {
                    this.model.HasErrorCardNumber = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCardNumber_TextChanged On PaymentViewModel", ex);
            }
        }

        private void entryExpDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Expiry must be exactly four characters before its error clears; three or five
                // characters leave it set.
                if (this.model != null && this.model.HasErrorExpDate && !string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length == 4)
                {
                    this.model.HasErrorExpDate = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryExpDate_TextChanged On PaymentViewModel", ex);
            }
        }

        private void entryCVV_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty text clears the CVV error; its length is not checked.
                if (this.model != null && this.model.HasErrorCVV && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    this.model.HasErrorCVV = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCVV_TextChanged On PaymentViewModel", ex);
            }
        }

        private void entryZipCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // As with CVV, any non-empty zip code clears its error regardless of length.
                if (this.model != null && this.model.HasErrorZipCode && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    this.model.HasErrorZipCode = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryCVV_TextChanged On PaymentViewModel", ex);
            }
        }

        private void entryPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Any non-empty phone text clears the phone error; no format is checked here.
                if (this.model != null && this.model.HasErrorPhone && !string.IsNullOrEmpty(e.NewTextValue))
                {
                    this.model.HasErrorPhone = false;
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("entryPhone_TextChanged On PaymentViewModel", ex);
            }
        }

        /// <summary>
        /// Fills the store panel from AppSettings.StoreServerCurrent and, when a usable position
        /// exists, centres the map on a pin. A stored PositionStoreCurrent is reused; only a
        /// missing one, or one with latitude 0, leads to geocoding the store address. If geocoding
        /// yields nothing usable, the map column collapses and the location column takes the whole
        /// row. Exceptions, including awaited geocoder failures, are logged and leave the panel
        /// partly filled.
        /// </summary>
        private async void SetDataMap()
        {
            try
            {
                // The user's email is lowercased before comparison with
                // AppSettings.UserHardCodeForAppleReview; on a match the whole store grid is
                // hidden and nothing else is filled.
                if (AppSettings.UserInfo?.Email.ToLower() == AppSettings.UserHardCodeForAppleReview)
                {
                    gridStoreMap.IsVisible = false;
                    return;
                }

                lblStoreName.Text = AppSettings.StoreServerCurrent.StoreName;
                lblStoreAddress.Text = AppSettings.StoreServerCurrent.Address;
                lblStorePhone.Text = AppSettings.StoreServerCurrent.PhoneFull;
                // An empty phone hides its label instead of leaving a blank line.
                if (string.IsNullOrEmpty(AppSettings.StoreServerCurrent.PhoneFull))
                {
                    lblStorePhone.IsVisible = false;
                }

                Geocoder geoCoder = new Geocoder();
                // Latitude 0 counts as no position, so a default Position is geocoded again
                // instead of being pinned.
                if (!AppSettings.PositionStoreCurrent.HasValue || AppSettings.PositionStoreCurrent.Value.Latitude == 0)
                {
                    IEnumerable<Position> approximateLocations = await geoCoder.GetPositionsForAddressAsync(AppSettings.StoreServerCurrent.Address);
                    if (approximateLocations != null && approximateLocations.Count() > 0)
                    {
                        // The first geocoder result is stored in AppSettings, so later appearings
                        // skip the lookup.
                        AppSettings.PositionStoreCurrent = approximateLocations.FirstOrDefault();
                    }
                }

                // Checked again because geocoding may have returned no results, or a result with
                // latitude 0.
                if (!AppSettings.PositionStoreCurrent.HasValue || AppSettings.PositionStoreCurrent.Value.Latitude == 0)
                {
                    gridStoreMap_ColumnMap.Width = 0;
                    gridStoreMap_ColumnLocation.Width = new GridLength(1, GridUnitType.Star);
                    layoutMap.IsVisible = false;
                    return;
                }

                if (StoreMap == null)
                {
                    StoreMap = new Map();
                }

                if (AppSettings.PositionStoreCurrent.HasValue)
                {
                    // Pin, region and visibility changes are posted to the main thread, so they
                    // run after SetDataMap itself has returned.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var pin = new Pin
                        {
                            Label = AppSettings.StoreServerCurrent.StoreName,
                            Address = AppSettings.StoreServerCurrent.Address,
                            Type = PinType.Place,
                            Position = AppSettings.PositionStoreCurrent.GetValueOrDefault()
                        };
                        // The page calls this on each appearing, so the store's pin replaces the
                        // one an earlier appearing added.
                        StoreMap.Pins.Clear();
                        StoreMap.Pins.Add(pin);

                        // A span of 0.001 degrees in latitude and longitude, roughly 110 metres
                        // north to south, zooms closely onto the store.
                        var span = new Xamarin.Forms.Maps.MapSpan(AppSettings.PositionStoreCurrent.GetValueOrDefault(), 0.001d, 0.001d);
                        StoreMap.MoveToRegion(span);

                        layoutMap.IsVisible = true;
                    });
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("SetDataMap On PaymentView", ex);
            }
        }

        /// <summary>
        /// Rebuilds the picker's collections before toggling it. When AlReady_AutoGetMenu is set,
        /// the full date list is repopulated and that flag cleared; otherwise the collections are
        /// rebuilt around the current ReceivedDate. If the picker then has no days, the method
        /// returns without opening it or calling SetPickupTimeCustom. With no model, the picker is
        /// toggled without any rebuild.
        /// </summary>
        private void dePickupTime_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (this.model != null)
                {
                    if (this.model.AlReady_AutoGetMenu)
                    {
                        this.dePickupTimeCustom.RefreshPopulateDateCollection();
                        this.model.ReloadDataSourcePickupTime = false;
                        this.model.AlReady_AutoGetMenu = false;
                    }
                    else
                    {
                        this.dePickupTimeCustom.RefreshDateCollection(this.model.ReceivedDate);
                        this.model.ReloadDataSourcePickupTime = false;
                    }
                    if (this.dePickupTimeCustom.Day == null || this.dePickupTimeCustom.Day.Count == 0)
                    {
                        return;
                    }
                    this.model.SetPickupTimeCustom();
                }
                // Toggling means a tap while the picker is open closes it.
                this.dePickupTimeCustom.IsOpen = !this.dePickupTimeCustom.IsOpen;
            }
            catch (Exception ex)
            {
                // On failure the reload flag is reset and the picker forced closed before logging.
                this.model.ReloadDataSourcePickupTime = false;
                this.dePickupTimeCustom.IsOpen = false;
                BraroLioQOderLogger.Error("dePickupTime_Clicked On MenuView", ex);
            }
        }

        /// <summary>
        /// Applies only when StartDate holds exactly two entries, a day at index 0 and a time at
        /// index 1. Each entry absent from the picker's current Day or Time list is replaced by
        /// that list's first item, so GetDateTimeCustom gets values the picker offers. Example: if
        /// the stored time is not in Time, Time[0] is used instead.
        /// </summary>
        private void dePickupTimeCustom_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (this.model != null)
                {
                    if (this.model.StartDate != null && this.model.StartDate.Count == 2)
                    {
                        if (this.dePickupTimeCustom.Day != null && this.dePickupTimeCustom.Day.Count > 0)
                        {
                            if (!this.dePickupTimeCustom.Day.Contains(this.model.StartDate[0]))
                            {
                                this.model.StartDate[0] = this.dePickupTimeCustom.Day[0];
                            }
                        }
                        if (this.dePickupTimeCustom.Time != null && this.dePickupTimeCustom.Time.Count > 0)
                        {
                            if (!this.dePickupTimeCustom.Time.Contains(this.model.StartDate[1]))
                            {
                                this.model.StartDate[1] = this.dePickupTimeCustom.Time[0];
                            }
                        }
                    }
                    // ReceivedDate must be set before RefreshPickupTime, which works from the
                    // stored date, as it does in OnAppearing.
                    this.model.ReceivedDate = this.model.GetDateTimeCustom();
                    this.model.RefreshPickupTime();
                }
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("dePickupTimeCustom_OkButtonClicked On MenuView", ex);
            }
        }

        /// <summary>
        /// Only a change to checked selects a method; unchecking the previously selected radio
        /// button raises this event too and is ignored. The button's Text is passed as the method
        /// name, so changing a button's text changes what SelectPaymentMethod receives.
        /// </summary>
        private void SfRadioButton_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (model == null)
            {
                return;
            }

            var button = sender as SfRadioButton;
            if (e.IsChecked.HasValue)
            {
                if (e.IsChecked.Value)
                {
                    this.model.SelectPaymentMethod(button.Text);
                }
            }
        }
    }
}
