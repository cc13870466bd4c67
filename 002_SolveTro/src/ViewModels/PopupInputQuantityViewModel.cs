/*
 * Backs a popup keypad for entering a quantity as text. InputCommand appends each key to Value,
 * removes the last character on "clear" and refuses a second dot. VisibleButtonDot follows
 * AppSettings.AllowEnterDecimalQty. IsOK becomes true only through OKCommand, just before the
 * popup closes.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.Utility;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupInputQuantityViewModel : ViewModelBase
    {
        public string TitleName { get; set; }
        public string TitleOkName { get; set; }
        public string TitleCancelName { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// The setting is read once, when the view model is built.
        /// </summary>
        public bool VisibleButtonDot { get; set; } = AppSettings.AllowEnterDecimalQty;
        public bool IsOK { get; private set; }

        public ICommand OKCommand => new Command(async () =>
        {
            IsOK = true;
            await PopupNavigation.Instance.PopAsync();
        });

        public ICommand CancelCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public ICommand ClearValueCommand => new Command(() => Value = string.Empty);

        public ICommand InputCommand => new Command<string>((key) =>
        {
            var value = Value ?? string.Empty;
            if (key == "clear")
            {
                Value = value.Length > 0 ? value.Substring(0, value.Length - 1) : value;
            }
            else if (key != "." || !value.Contains("."))
            {
                Value = value + key;
            }
        });

        public PopupInputQuantityViewModel(INavigationService navigationService, IDialogService dialogService, string _Title, string _Value, string _OkName, string _CancelName) : base(navigationService, dialogService)
        {
            TitleName = _Title;
            // Value starts as the caller's text, so typed keys extend it rather than replace it.
            Value = _Value;
            TitleOkName = _OkName;
            TitleCancelName = _CancelName;
        }
    }
}
