/*
 * Code-behind for a page that shows order history in a data grid with two expanders. Each time the
 * page appears, it shows the status bar, applies the iOS safe area, rewires the expander handlers,
 * binds the grid to ListReceipts on the binding context and starts an entrance animation. The
 * status-bar setup and the grid setup sit in separate try blocks, so a failure in the first is
 * only logged and the grid still gets bound.
 */
using System;
using System.Threading.Tasks;
using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;
using FormsControls.Base;
using NLog;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryView : ContentPage, IAnimationPage
    {
       
        protected bool visibaleAnimatedLoading;
      
        public IPageAnimation PageAnimation
        {
            get
            {
                // A new slide animation with default duration and subtype is built on every read
                // of the property.
                return new SlidePageAnimation
                {
                    Duration = default(AnimationDuration),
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

        protected override void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                DependencyService.Get<IAppService>().StatusbarVisiblity(true);
                if (Device.RuntimePlatform == Device.iOS) {
                    On<iOS>().SetUseSafeArea(true);
                }
                }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("OnAppearing On OrderHistoryView", ex);
            }
            try
            {
                Application.isloading = false;
                // OnDisappearing unhooks the expanders and clears the grid's source, so both are
                // set again each time the page appears.
                Expander1.ExpandedChanged -= OrderheaderExpander;
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times the page appears.
                Expander1.ExpandedChanged += OrderheaderExpander;
                Expander2.ExpandedChanged -= OrderItemExpander;
                Expander2.ExpandedChanged += OrderItemExpander;
                dataGrid.SetBinding(SfDataGrid.ItemsSourceProperty, "ListReceipts");

              
                // The returned task is not awaited, so the catch below only sees exceptions raised
                // synchronously by the call.
                Task OrderAnimation = OrderHistoryAnimation();
            }
            catch (Exception e)
            {
                Application.CentralExceptionCall(e);
            }

        }
                
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so it does not pop this page.
            return true;
        }

      
    }
}
