using System.Resources;
using SolveTro.Resources;
using SolveTro.Models;
using SolveTro.ViewModels;
using Prism.Navigation;
using SolveTro.Utility;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using SolveTro.Shared;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecentOrdersView : ContentPage, FormsControls.Base.IAnimationPage
    {
        /// <summary>
        /// Row taps bind through this page's BindingContext, so it must expose
        /// OnClickItemViewOrderCommand.
        /// </summary>
        public RecentOrdersView()
        {
            // Builds the XAML list; row templates look up this page by its x:Name.
            InitializeComponent();
        }
    }
}
