/*
 * Builds a popup page that shows a title, a message, two description lines and an OK button, each
 * with text and colors given as hex strings, hiding any label whose text is null or empty. Callers
 * can await PopupClosedTask, which completes when the page disappears. The task source is created
 * only when the page appears, so PopupClosedTask should be read after the popup has been shown.
 */
using System;
using System.Threading.Tasks;
using SolveTro.Utility.Logs;
using SolveTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShowDialogCustomView : PopupPage
    {
        /// <summary>
        /// Replaced on every appearance, so each showing of the popup gets its own completion task.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask { get { return taskCompletionSource.Task; } }
        public PopupShowDialogCustomView()
        {
            InitializeComponent();

        }
        public PopupShowDialogCustomView(string _Title, string colorTitle, string _Message, string colorMessage, string _description1, string colordescription1, string _description2, string colordescription2, string _OkName, string colorOkName, string BackgroundColorOkName)
        {
            try
            {
                InitializeComponent();
                BindingContext = new PopupShowDialogCustomViewModel(null, null);
                lblTittle.Text = _Title;
                lblTittle.TextColor = Xamarin.Forms.Color.FromHex(colorTitle);
                lblMessage.Text = _Message;
                lblMessage.TextColor = Xamarin.Forms.Color.FromHex(colorMessage);
                lblDescription1.Text = _description1;
                lblDescription1.TextColor = Xamarin.Forms.Color.FromHex(colordescription1);
                lblDescription2.Text = _description2;
                lblDescription2.TextColor = Xamarin.Forms.Color.FromHex(colordescription2);
                btnOK.Text = _OkName;
                btnOK.TextColor = Xamarin.Forms.Color.FromHex(colorOkName);
                btnOK.BackgroundColor = Xamarin.Forms.Color.FromHex(BackgroundColorOkName);
                // Colors are set before these checks, so a hidden label still gets its color
                // applied.
                if (string.IsNullOrEmpty(_Title)) 
                {
                    lblTittle.IsVisible = false;
                }
                if (string.IsNullOrEmpty(_Message))
                {
                    lblMessage.IsVisible = false;
                }
                if (string.IsNullOrEmpty(_description1))
                {
                    lblDescription1.IsVisible = false;
                }
                if (string.IsNullOrEmpty(_description2))
                {
                    lblDescription2.IsVisible = false;
                }
            }
            catch (Exception ex)
            {
                // Any failure during setup is logged and swallowed, leaving the page in whatever
                // state it had reached.
                BraroLioQOderLogger.Error("PopupShowDialogCustomView() ", ex);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completes with true, releasing anyone awaiting PopupClosedTask for this showing.
            taskCompletionSource.SetResult(true);
        }

    }
}
