/*
 * Implements IDialogService with Rg.Plugins.Popup pages and Xamarin.Forms alerts, and every method
 * marshals onto the main thread through Device.InvokeOnMainThreadAsync. Popup-based methods push a
 * popup and then await its PopupClosedTask, so their returned task finishes only when the user
 * closes it. Methods that return a value read it afterwards from the popup's BindingContext view
 * model. Alerts and action sheets go through Application.Current.MainPage instead, so a MainPage
 * must already be set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SolveTro.Contracts.General;
using SolveTro.Utility.Const;
using SolveTro.Utility.Enum;
using SolveTro.ViewModels;
using SolveTro.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.Services.General
{
    /// <summary>
    /// Shows the popups on the UI thread and completes when the user has closed them.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowDialog(string message, string title, string buttonLabel, eMessage type = eMessage.None)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupShowDialogView(message, title, buttonLabel, type);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
            });
        }

        /// <summary>
        /// Forwards to the overload with 5000 ms, but that overload never reads the duration.
        /// </summary>
        public void ShowToast(string message)
        {
            ShowToast(message, 5000);
        }

        public void ShowToast(string message, int duration = 5000)
        {
            // This shows a message popup with an OK button rather than a timed toast. The returned
            // Task is not awaited, so the caller continues while the popup is still open.
            ShowMessage(message, "OK");
        }

        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, buttonLabel));
        }

        /// <summary>
        /// cancelToken is accepted but not passed on. The result is the text of the button the user
        /// tapped.
        /// </summary>
        public Task<string> ShowActionSheet(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayActionSheet(title, cancel, destructive, buttons));
        }

        public Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel, eMessage info = eMessage.None)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupShowDialogView(message, title, okLabel, cancelLabel, info);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
                // The value is read only after the popup closes, so IsOK reflects the user's
                // choice. The cast throws if the popup's BindingContext is of another type.
                return ((PopupShowDialogViewModel)popup.BindingContext).IsOK;
            });
        }

        public Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options)
        {
            // This overload always uses the literal text "Cancel" for the cancel button.
            return SelectActionAsync(message, title, "Cancel", options);
        }

        public Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options)
        {
            // The title falls back to message only when title is null, not when it is empty.
            // options must not be null, because ToArray is called on it.
            return ShowActionSheet(title ?? message, cancelLabel, null, null, options.ToArray());
        }

        public Task ShowMessage(string message, string buttonLabel)
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupShowMessage(message, string.Empty, buttonLabel);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
            });
        }

        public Task<string> ShowPopupInputQuantity(string title, string value, string okLabel = "OK", string cancelLabel = "Cancel")
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupInputQuantityView(title, value, okLabel, cancelLabel);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
                var viewModel = (PopupInputQuantityViewModel)popup.BindingContext;
                // A null result means the user cancelled. After OK, the entered text is returned
                // as it stands, without any parsing.
                return viewModel.IsOK ? viewModel.Value : null;
            });
        }

        public Task<decimal> ShowPopupInputAmount(string title, decimal value, string okLabel = "OK", string cancelLabel = "Cancel")
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupInputAmountView(title, value, okLabel, cancelLabel);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
                var viewModel = (PopupInputAmountViewModel)popup.BindingContext;
                // On cancel this returns constMain.NumberInValid, so callers must compare against
                // that value; a zero result is a real entry.
                return viewModel.IsOK ? viewModel.Amount : constMain.NumberInValid;
            });
        }

        public Task ShowPopupMapLocationStoreCurrent()
        {
            // Unlike the other popup methods, this completes once the map popup has been pushed,
            // not when it closes.
            return Device.InvokeOnMainThreadAsync(() => PopupNavigation.Instance.PushAsync(new PopupShowMapView()));
        }

        /// <summary>
        /// Colours are passed to PopupShowDialogCustomView as hex strings. The title, the message,
        /// each description and the OK button text and background each have their own default.
        /// </summary>
        public Task ShowDialogCustom(string _Title, string colorTitle = "#808080",
                        string _Message = "Message", string colorMessage = "#000000",
                        string _description1 = "", string colordescription1 = "#22b573",
                        string _description2 = "", string colordescription2 = "#22b573",
                        string _OkName = "OK", string colorOkName = "#FFFFFF",
                        string BackgroundColorOkName = "#22b573")
        {
            return Device.InvokeOnMainThreadAsync(async () =>
            {
                var popup = new PopupShowDialogCustomView(_Title, colorTitle, _Message, colorMessage, _description1, colordescription1, _description2, colordescription2, _OkName, colorOkName, BackgroundColorOkName);
                await PopupNavigation.Instance.PushAsync(popup);
                await popup.PopupClosedTask;
            });
        }
    }
}
