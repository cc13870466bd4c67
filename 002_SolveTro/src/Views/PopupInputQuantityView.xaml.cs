/*
 * Popup page that callers can await until it closes: each time it appears it creates a new
 * completion source, and disappearing completes it, so PopupClosedTask finishes when the popup
 * leaves the screen. The four-string constructor binds a view model built from the title, value
 * and button captions, and text edits toggle the clear button.
 */
using SolveTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupInputQuantityView : PopupPage
    {
        private TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// Read this only after the popup has appeared, because the source is created in
        /// OnAppearing.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;

        public PopupInputQuantityView()
        {
            InitializeComponent();
        }

        public PopupInputQuantityView(string _Title, string _Value, string _OkName, string _CancelName)
        {
            InitializeComponent();

            BindingContext = new PopupInputQuantityViewModel(null, null, _Title, _Value, _OkName, _CancelName);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            taskCompletionSource.SetResult(true);
        }

        private void TxtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The clear button is usable, and captioned X, only while the entry holds text.
            ButtonClear.IsEnabled = !string.IsNullOrEmpty(txtQuantity.Text);
            ButtonClear.Text = ButtonClear.IsEnabled ? "X" : string.Empty;
        }
    }
}
