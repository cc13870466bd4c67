/*
 * Popup page for entering an amount, whose fields bind to a view model built from the title,
 * starting value and button captions. It exposes a task that completes when the popup disappears,
 * so callers can await its closing.
 */
using SolveTro.ControlUI;
using SolveTro.ViewModels;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Extensions;

using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.TextInputLayout;

using System;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupInputAmountView : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Read this only after OnAppearing, since the source is created there.
        /// </summary>
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }
        private TaskCompletionSource<bool> taskCompletionSource;

        public PopupInputAmountView()
		{
			InitializeComponent();            
        }

        public PopupInputAmountView(string _Title, decimal _Value, string _OkName, string _CancelName)
        {
            InitializeComponent();

            BindingContext = new PopupInputAmountViewModel(null, null, _Title, _Value, _OkName, _CancelName);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A new source on each appearance gives every showing its own task.
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Always completes with true, whichever button closed the popup.
            taskCompletionSource.SetResult(true);
        }

        private void TxtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {            
            // The clear button is enabled and shows "X" only while the quantity box holds text.
            ButtonClear.IsEnabled = !(String.IsNullOrEmpty(txtQuantity.Text));
            ButtonClear.Text = ButtonClear.IsEnabled ? "X" : String.Empty;
        }
    }
}
