/*
 * Builds, in code, a tappable two-column row for an order line, with the description on the left
 * and the quantity on the right. LoadReceiptDetailTemplate creates one such row from the template
 * returned by CreateOrderLineTemplate.
 */
using FormsControls.Base;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    public partial class RecentOrdersView : ContentPage, IAnimationPage
    {
        private object LoadReceiptDetailTemplate()
        {
            // A new template is built on every call, so each returned grid gets its own gesture
            // and bindings.
            return CreateOrderLineTemplate().CreateContent();
        }

        private DataTemplate CreateOrderLineTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();

                var tap = new TapGestureRecognizer();
                // The binding source is the page, so taps call the page's ViewOrderCommand rather
                // than a command on the row item, and the next line passes the row's own item as
                // the parameter.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewOrderCommand", source: this));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tap);

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The fixed 40-unit quantity column and single-line tail truncation keep long
                // descriptions from crowding out the quantity.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

                var description = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    TextColor = Color.Black,
                    FontSize = FontMedium,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Fill,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    MaxLines = 1,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                Grid.SetColumn(description, 0);
                description.SetBinding(Label.TextProperty, new Binding(".Description"));
                grid.Children.Add(description);

                var quantity = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = FontMedium,
                    TextColor = Color.Gray
                };
                Grid.SetColumn(quantity, 1);
                // With comma grouping, 1234.5 shows as "x1,234.5" and 2 as "x2".
                quantity.SetBinding(Label.TextProperty, new Binding(".Quantity", stringFormat: "x{0:#,##0.##}"));
                grid.Children.Add(quantity);

                return grid;
            });
        }
    }
}
