/*
 * Code-behind for another content page that does nothing beyond loading its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GetMenuView : ContentPage
    {
        public GetMenuView()
        {
            InitializeComponent();
        }
    }
}
