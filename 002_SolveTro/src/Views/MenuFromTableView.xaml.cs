using SolveTro.Common;
using SolveTro.Constant;
using SolveTro.Model;
using SolveTro.Utility;
using SolveTro.ViewModels;
using SolveTro.ViewModels.Base;

using FormsControls.Base;
using FFImageLoading.Forms;
using SolveTro.ApiServices;
using SolveTro.ControlUI;
using Xamarin.Forms;

namespace SolveTro.Views
{
    public partial class MenuFromTableView : ContentPage, IAnimationPage
    {
    }
}
