/*
 * Builds, in code, the header row shown above an order's line items: a dark grid with Name, Qty
 * and Amount titles in white small text. The font size comes from a named resource, looked up
 * first in the page's own resources and then in the application's, so a page-level value overrides
 * the app-wide one.
 */
using SolveTro.Services;
using SolveTro.Styles;
using SolveTro.Utility;
using SolveTro.ViewModels;
using SolveTro.ViewModels.Base;
using FormsControls.Base;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Syncfusion.SfDataGrid.XForms.DataGridColumn;

namespace SolveTro.Views
{
    public partial class OrderHistoryView : ContentPage, IAnimationPage
    {
        private DataTemplate CreateOrderLinesHeaderTemplate()
        {
            // Each time the template is instantiated, this factory runs again and builds a new
            // grid and labels.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    BackgroundColor = Color.FromHex("#222222"),
                    Padding = new Thickness(10, 5, 5, 5),
                    ColumnSpacing = 0
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                // Name takes whatever width remains after the fixed 30 and 60 columns; e.g. a
                // 360-wide row minus 15 horizontal padding leaves 345, and 345 - 90 gives Name
                // 255.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

                var nameLabel = new Label
                {
                    Text = "Name",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = Color.White,
                    FontSize = GetResourceFontSize("FontSmall")
                };
                // Columns 0, 1 and 2 must match the three column definitions above, or labels
                // overlap.
                Grid.SetColumn(nameLabel, 0);
                grid.Children.Add(nameLabel);

                var qtyLabel = new Label
                {
                    Text = "Qty",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = Color.White,
                    FontSize = GetResourceFontSize("FontSmall")
                };
                Grid.SetColumn(qtyLabel, 1);
                grid.Children.Add(qtyLabel);

                var amountLabel = new Label
                {
                    Text = "Amount",
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    TextColor = Color.White,
                    FontSize = GetResourceFontSize("FontSmall")
                };
                Grid.SetColumn(amountLabel, 2);
                grid.Children.Add(amountLabel);

                return grid;
            });
        }

        private double GetResourceFontSize(string key)
        {
            // The resource must hold a boxed double, or the cast throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (double)value;
            // The indexer throws if the application resources also lack the key.
            return (double)Application.Current.Resources[key];
        }
    }
}
