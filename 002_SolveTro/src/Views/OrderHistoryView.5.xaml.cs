using SolveTro.DependencyServices;
using SolveTro.Utility;
using SolveTro.ViewModels;
using SolveTroModel.Common;
using Plugin.LatestVersion;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryView : ContentPage, FormsControls.Base.IAnimationPage
    {
        public OrderHistoryView()
        {
            InitializeComponent();
            // Registers this page's root ContentView once under its name; a second instance keeps
            // the first entry, since Add on an existing key would throw.
            if (!App.PageIndex.ContainsKey("OrderHistoryView"))
            {
                App.PageIndex.Add("OrderHistoryView", Pageindex);
            }

            // Passing Navigation lets the view model push pages itself.
            BindingContext = new OrderHistoryViewModel(Navigation);
        }
    }
}
