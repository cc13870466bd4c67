using SolveTro.Model;
using SolveTro.Utility;
using SolveTro.ViewModels;
using SolveTro.ViewModels.Base;

using FormsControls.Base;
using FFImageLoading.Forms;
using SolveTro.ControlUI;
using Xamarin.Forms;

namespace SolveTro.Views
{
    public partial class MenuFromTableView : ContentPage, IAnimationPage
    {
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        public MenuFromTableView()
        {
            InitializeComponent();
            listItem.ItemTemplate = new DataTemplate(LoadDataTemplate);
            listViewSaleReceiptDetail.ItemTemplate = CreateSubItemTemplate();
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }
    }
}
