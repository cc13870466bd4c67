/*
 * Backs a popup with a title, a description and editable content text, plus OK and Cancel captions
 * supplied by the caller. Both buttons do the same thing, closing the popup through the popup
 * plugin's navigation stack. Content holds whatever the user typed when the popup closes.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupInputContentViewModel : ViewModelBase
    {
        public string TitleName { get; set; }
        public string Description { get; set; }
        public string Content { get; set; }
        public string TitleOkName { get; set; }
        public string TitleCancelName { get; set; }
        public ICommand OKCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public ICommand CancelCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        /// <summary>
        /// The constructor only copies its arguments into the bound properties.
        /// </summary>
        public PopupInputContentViewModel(INavigationService navigationService, IDialogService dialogService, string _Title, string _Description, string _Content, string _OkName, string _CancelName) : base(navigationService, dialogService)
        {
            TitleName = _Title;
            Description = _Description;
            Content = _Content;
            TitleOkName = _OkName;
            TitleCancelName = _CancelName;
        }
    }
}
