using SolveTro.Dependency;
using SolveTro.Utility;
using SolveTro.ViewModels;
using FormsControls.Base;
using System.Dynamic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderHistoryView : ContentPage, IAnimationPage
    {
    }
}
