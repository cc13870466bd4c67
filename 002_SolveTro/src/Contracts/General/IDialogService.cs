/*
 * Contract for user-facing dialogs: alerts, confirmations, action sheets, toasts, popups for
 * entering a quantity or an amount, a popup with the store's map location, and a styled custom
 * dialog. Every method except the two toasts returns a Task, so callers await the user's response.
 * The choice methods return the chosen label as a string, the confirm method returns a bool, and
 * the amount popup returns a decimal.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SolveTro.Utility.Enum;

namespace SolveTro.Contracts.General
{
    public interface IDialogService
    {
        Task ShowDialog(string message, string title, string buttonLabel, eMessage type = eMessage.None);

        void ShowToast(string message);

        Task ShowAlertAsync(string message, string title, string buttonLabel);

        /// <summary>
        /// Optional cancellation token comes before the params array, so callers give the buttons
        /// last, as plain string arguments.
        /// </summary>
        Task<string> ShowActionSheet(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);

        /// <summary>
        /// A call with only a message binds to the one-parameter ShowToast above, so this overload
        /// is reached only when a duration is passed.
        /// </summary>
        void ShowToast(string message, int duration = 5000);

        Task<bool> ShowConfirmAsync(string message, string title, string okLabel, string cancelLabel, eMessage info = eMessage.None);

        Task<string> SelectActionAsync(string message, string title, IEnumerable<string> options);

        /// <summary>
        /// Same as the overload above, but it also takes a cancel label.
        /// </summary>
        Task<string> SelectActionAsync(string message, string title, string cancelLabel, IEnumerable<string> options);
        Task ShowMessage(string message, string buttonLabel);

        Task<string> ShowPopupInputQuantity(string title, string value, string okLabel = "OK", string cancelLabel = "Cancel");

        Task<decimal> ShowPopupInputAmount(string title, decimal value, string okLabel = "OK", string cancelLabel = "Cancel");

        Task ShowPopupMapLocationStoreCurrent();
        /// <summary>
        /// Every color argument is a hex string, and each one sits right after the text it styles.
        /// </summary>
        Task ShowDialogCustom(string _Title, string colorTitle = "#808080", 
                        string _Message = "Message", string colorMessage = "#000000",
                        string _description1 = "", string colordescription1 = "#22b573",
                        string _description2 = "", string colordescription2 = "#22b573",
                        string _OkName = "OK", string colorOkName = "#FFFFFF",
                        string BackgroundColorOkName = "#22b573");
                
    }
}
