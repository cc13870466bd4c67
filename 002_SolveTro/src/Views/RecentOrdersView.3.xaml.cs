/*
 * Builds the visual for one recent-order receipt entirely in code, as a ViewCell returned for use
 * by a DataTemplate. Each cell shows a dark header with the completion date and final total above
 * a nested SfListView of receipt lines, and tapping the cell sends the order item to a command on
 * the page. Font size comes from the FontMedium property, which looks in page resources first and
 * then in application resources.
 */
using SolveTro.Models;
using SolveTro.Services;
using SolveTro.ViewModels;
using FormsControls.Base;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    public partial class RecentOrdersView : ContentPage, IAnimationPage
    {
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private double FontMedium
        {
            get
            {
                // The page-level resource wins over the application-wide one; in either place the
                // value must be a boxed double or the cast throws.
                if (Resources.TryGetValue("FontMedium", out var value))
                {
                    return (double)value;
                }
                // The Application indexer throws if no FontMedium key exists there either.
                return (double)Application.Current.Resources["FontMedium"];
            }
        }

        private object LoadReceiptTemplate()
        {
            var cell = new ViewCell();

            // The 1-unit padding over a dark background leaves a thin dark border around the light
            // detail list.
            var grid = new Grid
            {
                Margin = new Thickness(10),
                Padding = new Thickness(1),
                BackgroundColor = new Color(0.2, 0.2, 0.2),
                RowSpacing = 0
            };
            // The header row is fixed at 35 units, and the auto row takes its height from the
            // detail list's HeightRequest.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var tap = new TapGestureRecognizer();
            // The cell's own BindingContext is the order item, so the command is resolved through
            // RecentOrdersPage's context, and "." passes that item as the parameter.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewOrderCommand", source: RecentOrdersPage));
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            grid.GestureRecognizers.Add(tap);

            var header = new StackLayout
            {
                Padding = new Thickness(5),
                BackgroundColor = new Color(0.2, 0.2, 0.2),
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRow(header, 0);

            var dateLabel = new Label
            {
                TextColor = Color.White,
                FontSize = FontMedium,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            dateLabel.SetBinding(Label.TextProperty, new Binding("DateCreatedFormat", stringFormat: "Completed {0:MM/dd/yyyy HH:mm tt}"));
            header.Children.Add(dateLabel);

            var totalLabel = new Label
            {
                TextColor = Color.White,
                FontSize = FontMedium,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End
            };
            // The "C" format renders the total as currency in the current culture.
            totalLabel.SetBinding(Label.TextProperty, new Binding("TotalFinal", stringFormat: "{0:C}"));
            header.Children.Add(totalLabel);

            grid.Children.Add(header);

            var listSaleReceiptDetails = new SfListView
            {
                StyleId = "ListSaleReceiptDetails",
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.WhiteSmoke,
                IsScrollingEnabled = true,
                Padding = new Thickness(5),
                ItemSize = 30,
                SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                ItemTemplate = new DataTemplate(LoadReceiptDetailTemplate)
            };
            Grid.SetRow(listSaleReceiptDetails, 1);
            // Both paths are read from the order item bound to this cell.
            listSaleReceiptDetails.SetBinding(SfListView.ItemsSourceProperty, ".ListSaleReceiptDetailsItemsParent");
            listSaleReceiptDetails.SetBinding(VisualElement.HeightRequestProperty, ".HeightListViewItem");
            grid.Children.Add(listSaleReceiptDetails);

            // Registering the list under the same string as its StyleId lets code look it up by
            // name inside this cell.
            var nameScope = new NameScope();
            NameScope.SetNameScope(cell, nameScope);
            ((INameScope)nameScope).RegisterName("ListSaleReceiptDetails", listSaleReceiptDetails);

            cell.View = grid;
            return cell;
        }
    }
}
