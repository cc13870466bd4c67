/*
 * Shows a popup with a title, a description and editable content, plus either a single OK button
 * or a confirm grid. Callers can await PopupClosedTask, which completes when the page disappears.
 * It reads the completion source that OnAppearing creates, so it should be read only after the
 * popup has appeared.
 */
using SolveTro.Contracts.Data;
using SolveTro.ViewModels;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupInputContentView : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Replaced on every appearing and completed on the matching disappearing.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }
        public PopupInputContentView()
        {
            InitializeComponent();
        }
        public PopupInputContentView(string _Title, string _Description, string _Content,string _OkName, string _CancelName)
        {
            InitializeComponent();
            // A null or empty cancel name shows only the OK button. Any other value shows the
            // confirm grid instead.
            if (string.IsNullOrEmpty(_CancelName))
            {
                this.gridConfirm.IsVisible = false;
                this.btnOK.IsVisible = true;
            }
            else
            {
                this.gridConfirm.IsVisible = true;
                this.btnOK.IsVisible = false;
            }
            this.BindingContext = new PopupInputContentViewModel(null, null, _Title, _Description, _Content, _OkName, _CancelName);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            DependencyService.Get<IAppService>().StatusbarVisiblity(true);
            taskCompletionSource = new TaskCompletionSource<bool>();
            // Focusing the editor lets typing start at once.
            EditorContent.Focus();
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completing the source releases anyone awaiting PopupClosedTask.
            taskCompletionSource.SetResult(true);
        }
    }
}
