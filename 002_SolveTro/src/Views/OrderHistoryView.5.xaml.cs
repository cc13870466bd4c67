/*
 * Sets up the order history page: XAML loading comes first, then the two expanders get their
 * handlers, the grid gets five template columns, the page registers itself in the shared page
 * index once, and a view model receives this page's navigation.
 */
using SolveTro.Utility;
using SolveTro.ViewModels;
using Plugin.LatestVersion;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    public partial class OrderHistoryView : ContentPage, FormsControls.Base.IAnimationPage
    {
        public OrderHistoryView()
        {
            // Must run first, since it creates the XAML-named elements used below.
            InitializeComponent();
            Expander1.ExpandedChanged += OrderheaderExpander;
            Expander2.ExpandedChanged += OrderItemExpander;
            // Columns show in the order they are added.
            dataGrid.Columns.Add(new GridTemplateColumn { HeaderText = "Date", MappingName = "DateCreatedFormat", CellTemplate = DateCreatedCellTemplate });
            dataGrid.Columns.Add(new GridTemplateColumn { HeaderText = "Ticket #", MappingName = "SaleReceiptNumber", CellTemplate = SaleReceiptNumberCellTemplate });
            dataGrid.Columns.Add(new GridTemplateColumn { HeaderText = "Amount", MappingName = "TotalAmount", CellTemplate = TotalAmountCellTemplate });
            dataGrid.Columns.Add(new GridTemplateColumn { HeaderText = "Comments", MappingName = "Comments", CellTemplate = CommentsCellTemplate });
            // This trailing column has no header or mapping and uses the page resource template.
            dataGrid.Columns.Add(new GridTemplateColumn { HeaderText = "", CellTemplate = (DataTemplate)Resources["LoadDataTemplate"] });
            // The check keeps a repeated construction from adding the same key twice.
            if (!Application.PageIndex.ContainsKey("OrderHistoryView"))
            {
                Application.PageIndex.Add("OrderHistoryView", Pageindex);
            }

            BindingContext = new OrderHistoryViewModel(Navigation);
        }
    }
}
