/*
 * Base class for the view models. The constructor with services stores the navigation and dialog
 * services for subclasses, while the parameterless one leaves them null. InitializeAsync completes
 * at once with false unless it is overridden. OnPropertyChanged raises PropertyChanged with the
 * calling member's name when no name is given.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using SolveTro.Contracts.General;

namespace SolveTro.ViewModels.Base
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        protected INavigationService _navigationService;
        protected IDialogService _dialogService;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsBusy { get; set; }

        protected ViewModelBase()
        {
        }

        protected ViewModelBase(INavigationService navigationService, IDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.FromResult(false);
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
