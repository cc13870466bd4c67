/*
 * Shows a popup page with a message, a title strip styled by message kind, and either a single OK
 * button or a confirm grid. Which constructor is used decides the button layout, and the message
 * text, title and button names go to a PopupShowDialogViewModel bound to the page. Callers can
 * await PopupClosedTask to learn when the popup has gone. Its completion source is created when
 * the page appears and completed when it disappears, so the task exists only after the page has
 * been shown.
 */
using SolveTro.Utility.Enum;
using SolveTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShowDialogView : PopupPage
    {
        /// <summary>
        /// Stays null until OnAppearing runs, so reading PopupClosedTask before the page appears
        /// throws a NullReferenceException.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;

        /// <summary>
        /// Each appearance replaces the source, so a task read during an earlier showing is not the
        /// one completed by a later close.
        /// </summary>
        public Task PopupClosedTask => taskCompletionSource.Task;
        #region Constructor

        public PopupShowDialogView()
        {
            InitializeComponent();
        }
        public PopupShowDialogView(string _Message, string _Title, string _OkName, eMessage type = eMessage.None)
        {
            InitializeComponent();
            // Single-button form: the confirm grid is hidden and the cancel name is passed as an
            // empty string.
            this.gridConfirm.IsVisible = false;
            SetBackgroundTitle(type);
            this.BindingContext = new PopupShowDialogViewModel(null, null, _Message, _Title, _OkName, string.Empty);
        }
        public PopupShowDialogView(string _Message, string _Title, string _OkName, string _CancelName, eMessage type = eMessage.None)
        {
            InitializeComponent();
            // Two-button form: the lone OK button is hidden so that only the confirm grid's
            // buttons remain.
            this.btnOK.IsVisible = false;
            SetBackgroundTitle(type);
            this.BindingContext = new PopupShowDialogViewModel(null, null, _Message, _Title, _OkName, _CancelName);
        }
        #endregion
        #region Event
        protected override void OnAppearing()
        {
            base.OnAppearing();
            taskCompletionSource = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Relies on OnAppearing having created the source first.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Completes the awaited close task; the true result carries no choice and only signals
            // that the popup closed.
            taskCompletionSource.SetResult(true);
        }
        #endregion
        #region Function

        /// <summary>
        /// Every case sets the title and message text to white; only the strip colour and the icon
        /// differ.
        /// </summary>
        void SetBackgroundTitle(eMessage message)
        {
            switch (message)
            {
                case eMessage.Success:
                    gridTittleName.BackgroundColor = Color.FromHex("21b99a");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_success.png");
                    break;
                case eMessage.Information:
                    gridTittleName.BackgroundColor = Color.FromHex("39a4dd");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_info.png");
                    break;
                case eMessage.Warning:
                    gridTittleName.BackgroundColor = Color.FromHex("f7b321");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_warning.png");
                    break;
                case eMessage.Error:
                    gridTittleName.BackgroundColor = Color.FromHex("ef4136");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_error.png");
                    break;
                // None uses the same colour and icon as Information.
                case eMessage.None:
                    gridTittleName.BackgroundColor = Color.FromHex("39a4dd");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_info.png");
                    break;
                // Any value outside the named cases falls back to the same styling as Information.
                default:
                    gridTittleName.BackgroundColor = Color.FromHex("39a4dd");
                    lblTittleName.TextColor = Color.White;
                    lblMessage.TextColor = Color.White;
                    icon_message.Source = ImageSource.FromFile("ic_info.png");
                    break;
            }
        }
        #endregion
    }
}
