/*
 * Code-behind for a payment and delivery page whose BindingContext must be a
 * PaymentDeliveryViewModel; it supplies an EmptyPageAnimation with empty animation callbacks.
 * Clicking the delivery time control reloads the dates of the dePickupTimeCustom picker from the
 * model's ReceivedDate, calls SetPickupTimeCustom on the model, and then toggles the picker.
 * Confirming the picker stores the value of GetDateTimeCustom in ReceivedDate and then calls
 * RefreshPickupTime. Each handler catches any exception and logs it with the handler's name
 * instead of letting it propagate.
 */
using System;
using FormsControls.Base;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentDeliveryView : ContentPage, IAnimationPage
    {
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        public PaymentDeliveryView()
        {
            InitializeComponent();
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        /// <summary>
        /// Opens the delivery time picker on the chosen time (the picker lists delivery days and slots).
        /// </summary>
        private void deDeliveryTime_Clicked(object sender, EventArgs e)
        {
            try
            {
                var model = (PaymentDeliveryViewModel)BindingContext;
                dePickupTimeCustom.RefreshDateCollection(model.ReceivedDate);
                model.SetPickupTimeCustom();
                // Toggling rather than setting true means a second click closes the picker again.
                dePickupTimeCustom.IsOpen = !dePickupTimeCustom.IsOpen;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("deDeliveryTime_Clicked On PaymentDeliveryView", ex);
            }
        }

        private void dePickupTimeCustom_OkButtonClicked(object sender, Syncfusion.SfPicker.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                var model = (PaymentDeliveryViewModel)BindingContext;
                model.ReceivedDate = model.GetDateTimeCustom();
                model.RefreshPickupTime();
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("dePickupTimeCustom_OkButtonClicked On PaymentDeliveryView", ex);
            }
        }
    }
}
