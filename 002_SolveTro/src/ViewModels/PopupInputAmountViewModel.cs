/*
 * Backs a popup where the user keys in a money amount and then confirms or cancels it. Value holds
 * the amount as text with two decimals. InputCommand rebuilds it from its digits read as cents,
 * and Amount parses it back into a decimal. IsOK is set only by OKCommand, before the popup
 * closes, so it stays false for a cancel.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupInputAmountViewModel : ViewModelBase
    {
        public string TitleName { get; set; }
        public string TitleOkName { get; set; }
        public string TitleCancelName { get; set; }
        public string Value { get; set; }
        public bool IsOK { get; private set; }

        public decimal Amount
        {
            get
            {
                // TryParse leaves 0 when the text does not parse, so an empty Value after
                // ClearValueCommand gives an Amount of 0.
                decimal.TryParse(Value, out decimal amount);
                return amount;
            }
        }

        public ICommand OKCommand => new Command(async () =>
        {
            IsOK = true;
            await PopupNavigation.Instance.PopAsync();
        });

        public ICommand CancelCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public ICommand ClearValueCommand => new Command(() => Value = string.Empty);

        /// <summary>
        /// The keys type cents in from the right: 1, 2, 5 shows 1.25; "clear" takes the last digit off.
        /// </summary>
        public ICommand InputCommand => new Command<string>((key) =>
        {
            // Removing the dot and the leading zeros leaves the amount in cents: "3.50" becomes
            // "350", and "0.00" becomes empty.
            var digits = (Value ?? string.Empty).Replace(".", string.Empty).TrimStart('0');
            digits = key == "clear" ? (digits.Length > 0 ? digits.Substring(0, digits.Length - 1) : digits) : digits + key;
            decimal.TryParse(digits, out decimal cents);
            // Dividing by 100 puts the dot back. After a clear from "0.05", the digits are empty,
            // parse to 0 and show "0.00".
            Value = (cents / 100).ToString("0.00");
        });

        public PopupInputAmountViewModel(INavigationService navigationService, IDialogService dialogService, string _Title, decimal _Value, string _OkName, string _CancelName) : base(navigationService, dialogService)
        {
            TitleName = _Title;
            // Starts from the given amount, so keys extend it: 3.5 shows "3.50", and typing 7 then
            // gives 3507 cents, "35.07".
            Value = _Value.ToString("0.00");
            TitleOkName = _OkName;
            TitleCancelName = _CancelName;
        }
    }
}
