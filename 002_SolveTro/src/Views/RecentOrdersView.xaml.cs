/*
 * Runs an order-review page whose view model is captured from BindingContext at construction and
 * updated by event handlers. On each appearance it shows the status bar, turns on the iOS safe
 * area, refreshes the view model and sets the delivery/pick-up radio group from its DeliveryType.
 * Checkbox events toggle the add-to-bag visibility, and radio events write OrderPickUp.
 */
using System;
using System.Linq;
using SolveTro.Contracts.Data;
using SolveTro.ViewModels;
using FormsControls.Base;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentOrdersView : ContentPage, IAnimationPage
    {
        protected bool visibaleAnimatedLoading;
        private readonly RecentOrdersViewModel model;
        /// <summary>
        /// A new animation object is built on every read, set with no duration and no subtype.
        /// </summary>
        public IPageAnimation PageAnimation =>
        new SlidePageAnimation
        {
            Duration = AnimationDuration.None,
            Subtype = AnimationSubtype.None
        };
        /// <summary>
        /// Empty bodies that only satisfy IAnimationPage.
        /// </summary>
        public void OnAnimationFinished(bool isPopAnimation) { }
        public void OnAnimationStarted(bool isPopAnimation) { }
        public RecentOrdersView()
        {
            InitializeComponent();
            // Null if BindingContext is not a RecentOrdersViewModel at this point, so every
            // handler checks model before use.
            model = BindingContext as RecentOrdersViewModel;
            ListReceipts.ItemTemplate = new DataTemplate(LoadReceiptTemplate);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == Device.iOS)
                {
                    On<iOS>().SetUseSafeArea(true);
                }
            }
            catch (Exception ex)
            {

                SolveTro.Utility.Logs.BraroLioQOderLogger.Error("OnAppearing On RecentOrdersView", ex);
            }
            var viewmodel = this.BindingContext as RecentOrdersViewModel;
            if (viewmodel != null)
            {
                viewmodel.PrefixesRefreshOrderInfo();
                // Only the exact string "Delivery" selects index 1; any other value, null
                // included, selects index 0.
                radioGroup.SelectedIndex = viewmodel.DeliveryType == "Delivery" ? 1 : 0;
                // Input is re-enabled on each appearance, so the radio buttons and the overlay
                // accept taps again.
                viewPreventMulitiClick.InputTransparent = false;
                rdDelivery.IsEnabled = true;
                rdPickUp.IsEnabled = true;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so it does not pop this page.
            return true;
        }
        void SfCheckBox_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (model != null)
            {
                // Checking an item shows the bag when it is hidden. In every other case the bag is
                // hidden only if no entry in ListOrderDetail has IsCheck set.
                if (e.IsChecked.Value && !model.AddToBagVisible)
                {
                    model.AddToBagVisible = true;
                }
                else
                {
                    if (model.AddToBagVisible)
                    {
                        if (!model.ListOrderDetail.Any(o => o.IsCheck))
                        {
                            model.AddToBagVisible = false;
                        }
                    }
                }
            }
        }

        private void rdPickUp_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (model != null)
                {
                    // A null (indeterminate) state counts as unchecked, so it sets OrderPickUp to
                    // false.
                    model.OrderPickUp = e.IsChecked.GetValueOrDefault();
                }
            }
            catch (Exception)
            {
            }
        }

        private void rdDelivery_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (model != null)
                {
                    // The value is inverted, so a null state here sets OrderPickUp to true.
                    model.OrderPickUp = !e.IsChecked.GetValueOrDefault();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
