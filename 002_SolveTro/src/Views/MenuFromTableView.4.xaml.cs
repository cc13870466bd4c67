/*
 * Builds the row template for a list of order sub-items. Each row shows the item name, an optional
 * currency amount, and a quantity stepper. Every row control binds to its own sub-item, except the
 * commands, which go to the page's view model. Each command receives the whole sub-item as its
 * parameter, so the view model knows which row was tapped. Fonts and converters come from
 * FindTemplateResource, which checks the page's resources before the application's.
 */
using SolveTro.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SolveTro.ControlUI;
using Xamarin.Essentials;
using Syncfusion.XForms.Buttons;

namespace SolveTro.Views
{
    public partial class MenuFromTableView : ContentPage, FormsControls.Base.IAnimationPage
    {
        /// <summary>
        /// Returns a template whose factory runs once per cell the list creates, so each row gets
        /// its own controls, bindings and gesture recognizers rather than sharing instances.
        /// </summary>
        private DataTemplate CreateSubItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var rowGrid = new Grid
                {
                    ColumnSpacing = 0,
                    Padding = new Thickness(5, 3, 0, 3)
                };
                // The row's background follows the sub-item's own BackgroundColorItem, so the view
                // model can highlight single rows.
                rowGrid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorItem");

                var editTap = new TapGestureRecognizer();
                // The source is the page, because the row's binding context is the sub-item; the
                // path BindingContext.EditSubForceModifierCommand therefore reaches the command on
                // the page's view model.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditSubForceModifierCommand", source: this));
                // The path "." passes the whole sub-item as the command parameter, so the command
                // knows which row was tapped.
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                rowGrid.GestureRecognizers.Add(editTap);

                // The row has one line and three columns: the name takes whatever width is left
                // after the fixed 70-unit amount column and the 100-unit quantity column.
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                // The converter receives the whole sub-item rather than one property, so it can
                // choose the font attributes from any of the item's values.
                nameLabel.SetBinding(Label.FontAttributesProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("SOrder_SubItemToFontAttributeConverter")));
                // The cast to double throws if the resource holds another type, and the lookup
                // throws if neither dictionary has the key.
                nameLabel.FontSize = (double)FindTemplateResource("FontSmall");
                nameLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("SOrder_SubItemTextColorConverter")));
                nameLabel.SetBinding(Label.TextProperty, "ItemNameModifyView");
                rowGrid.Children.Add(nameLabel);

                var amountLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End
                };
                Grid.SetRow(amountLabel, 0);
                Grid.SetColumn(amountLabel, 1);
                amountLabel.FontSize = (double)FindTemplateResource("FontSmall");
                amountLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("SOrder_SubItemTextColorConverter")));
                // The "{0:C}" format shows the amount as currency in the current culture.
                amountLabel.SetBinding(Label.TextProperty, new Binding("TotalAmount", stringFormat: "{0:C}"));
                amountLabel.SetBinding(VisualElement.IsVisibleProperty, "VisibleTotalAmount");
                rowGrid.Children.Add(amountLabel);

                var quantityFrame = new Frame
                {
                    CornerRadius = 5,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F2F2F2"),
                    Margin = new Thickness(3)
                };
                // No row is set, so the frame stays in row 0, the only row.
                Grid.SetColumn(quantityFrame, 2);
                // This hides only the stepper frame; the quantity label added later has no
                // visibility binding and stays visible.
                quantityFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisiblePlus_Minus_SaleReceipt");

                var quantityGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0
                };
                var quantityTap = new TapGestureRecognizer();
                // Tapping the stepper's background, including the empty middle column, raises the
                // same quantity command as tapping the number.
                quantityTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: this));
                quantityTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityGrid.GestureRecognizers.Add(quantityTap);
                quantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
                // The star weights 3.5 : 3 : 3.5 split the frame's width. With 100 units less a
                // margin of 3 on each side, that is about 32.9, 28.2 and 32.9. The middle column
                // is left empty for the quantity label drawn over it.
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) });
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) });

                var minusButton = new SfButton
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150
                };
                Grid.SetColumn(minusButton, 0);
                minusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.MinusItemCommand", source: this));
                minusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                minusButton.Content = new Label
                {
                    Text = "-",
                    TextColor = Color.Black,
                    FontSize = 20,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityGrid.Children.Add(minusButton);

                var plusButton = new SfButton
                {
                    FontSize = 20,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150
                };
                // The plus button sits in column 2 of the stepper grid, opposite the minus button
                // in column 0.
                Grid.SetColumn(plusButton, 2);
                plusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.PlusItemCommand", source: this));
                plusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                plusButton.Content = new Label
                {
                    Text = "+",
                    TextColor = Color.Black,
                    FontSize = 20,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityGrid.Children.Add(plusButton);

                quantityFrame.Content = quantityGrid;
                rowGrid.Children.Add(quantityFrame);

                // The quantity label is added to the row grid, not to the stepper grid, and after
                // the frame, so it draws on top of the frame and is centred in the row's third
                // column.
                var quantityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(quantityLabel, 2);
                quantityLabel.FontSize = (double)FindTemplateResource("FontSmall");
                quantityLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("SOrder_SubItemTextColorConverter")));
                // The format "#,##0.##" groups thousands and keeps at most two decimals: 1234.567
                // shows as "1,234.57" and 2 as "2" (separators depend on culture).
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0:#,##0.##}"));
                var quantityLabelTap = new TapGestureRecognizer();
                // The label has its own tap recognizer bound to the same quantity command, so
                // tapping the number acts like tapping the stepper gap.
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: this));
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityLabel.GestureRecognizers.Add(quantityLabelTap);
                rowGrid.Children.Add(quantityLabel);

                // Wrapping the grid in a ViewCell lets the template serve as a list row.
                return new ViewCell { View = rowGrid };
            });
        }

        /// <summary>
        /// Looks up a resource in the page's own Resources first, so the page can override a key.
        /// Otherwise it falls back to the application-wide dictionary, whose indexer throws if the
        /// key is absent there too.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
