/*
 * Code-behind for a page that only loads its XAML-defined content.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace SolveTro
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
