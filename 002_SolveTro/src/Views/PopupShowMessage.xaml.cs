/*
 * Shows a message popup whose text and button labels come from a PopupShowDialogViewModel binding
 * context, in a one-button or two-button layout chosen by the constructor. Callers can await
 * PopupClosedTask, which completes when the page disappears.
 */
using System.Threading.Tasks;
using SolveTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShowMessage : PopupPage
    {
        /// <summary>
        /// Created anew in OnAppearing and completed in OnDisappearing, so PopupClosedTask should
        /// be read only after the page has appeared.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => taskCompletionSource.Task;

        public PopupShowMessage()
        {
            InitializeComponent();
        }

        public PopupShowMessage(string _Message, string _Title, string _OkName)
        {
            InitializeComponent();
            // In the one-button layout gridConfirm is hidden and the view model gets an empty
            // cancel name.
            this.gridConfirm.IsVisible = false;

            this.BindingContext = new PopupShowDialogViewModel(null, null, _Message, _Title, _OkName, string.Empty);
        }

        public PopupShowMessage(string _Message, string _Title, string _OkName, string _CancelName)
        {
            InitializeComponent();
            // In the two-button layout the standalone OK button is hidden, which leaves
            // gridConfirm visible.
            this.btnOK.IsVisible = false;

            this.BindingContext = new PopupShowDialogViewModel(null, null, _Message, _Title, _OkName, _CancelName);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The true result is never exposed, because PopupClosedTask is typed as a plain Task
            // and only signals closure.
            taskCompletionSource.SetResult(true);
        }
    }
}
