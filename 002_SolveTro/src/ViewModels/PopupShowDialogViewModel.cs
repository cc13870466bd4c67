/*
 * Backs a message popup whose title, message and OK and Cancel captions come from the caller. Both
 * buttons close the popup through the popup plugin. Only OKCommand sets IsOK first, so once the
 * popup is gone IsOK tells a confirm apart from a cancel or any other dismissal.
 */
using System.Windows.Input;
using SolveTro.Contracts.General;
using SolveTro.ViewModels.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace SolveTro.ViewModels
{
    public class PopupShowDialogViewModel : ViewModelBase
    {
        public string Message { get; set; }
        public string TitleName { get; set; }
        public string TitleOkName { get; set; }
        public string TitleCancelName { get; set; }
        public bool IsOK { get; private set; }

        public ICommand OKCommand => new Command(async () =>
        {
            IsOK = true;
            await PopupNavigation.Instance.PopAsync();
        });

        public ICommand CancelCommand => new Command(async () => await PopupNavigation.Instance.PopAsync());

        public PopupShowDialogViewModel(INavigationService navigationService, IDialogService dialogService, string _Message, string _Title, string _OkName, string _CancelName) : base(navigationService, dialogService)
        {
            Message = _Message;
            TitleName = _Title;
            TitleOkName = _OkName;
            TitleCancelName = _CancelName;
        }
    }
}
