/*
 * Builds in code one list-row cell for the delivery menu: a grid holding an item-name label, a
 * currency total, a rounded plus/minus quantity control and a quantity label laid over that
 * control. Each tap and button command is bound to a command on the page's BindingContext, and
 * each passes the row's own item as its parameter. The page is found by name, and font sizes and
 * converters are found by key, through `parentValues`, which must be assigned before
 * `LoadDataTemplate` runs. Resource lookups fall back to the application's resources.
 */
using FormsControls.Base;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace SolveTro.Views
{
    public partial class MenuDeliveryView : ContentPage, IAnimationPage
    {
        private sealed partial class s
        {
            /// <summary>
            /// Ancestor objects searched in order by both lookup helpers, so an earlier entry takes
            /// precedence over a later one for both names and resource keys.
            /// </summary>
            internal object[] parentValues;

            /// <summary>
            /// Creates a fresh cell and element tree on each call, so rows never share controls.
            /// The casts to double and IValueConverter require every resource key used here to
            /// resolve to a value of that type.
            /// </summary>
            internal object LoadDataTemplate()
            {
                ViewCell cell = new ViewCell();
                // The page reference is resolved once and reused as the binding source for all
                // five command bindings below.
                object page = FindReference("MenuDeliveryPage");

                Grid itemGrid = new Grid
                {
                    ColumnSpacing = 0d,
                    Padding = new Thickness(5d, 3d, 0d, 3d)
                };
                itemGrid.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColorItem"));

                TapGestureRecognizer itemTap = new TapGestureRecognizer();
                // Binding through the page's BindingContext reaches the page-level command even
                // though the cell's own BindingContext is the row item. The parameter binding "."
                // hands that row item to the command.
                itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditSubForceModifierCommand", source: page));
                itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemGrid.GestureRecognizers.Add(itemTap);

                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });
                // The star column gets whatever width is left after the fixed 70 and 100 columns,
                // with no spacing between them. For example, a 400-wide row minus 5 of left
                // padding leaves 395 − 170 = 225 for the name.
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70d) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100d) });

                Label nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = (double)FindResource("FontSmall")
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                // Both converters receive the whole row item rather than a single property, so
                // they can decide from any of its fields.
                nameLabel.SetBinding(Label.FontAttributesProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemToFontAttributeConverter")));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                nameLabel.SetBinding(Label.TextProperty, new Binding("ItemNameModifyView"));
                itemGrid.Children.Add(nameLabel);

                Label totalLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = (double)FindResource("FontSmall")
                };
                Grid.SetRow(totalLabel, 0);
                Grid.SetColumn(totalLabel, 1);
                totalLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                // "{0:C}" formats with the current culture's currency symbol and decimals.
                totalLabel.SetBinding(Label.TextProperty, new Binding("TotalAmount", stringFormat: "{0:C}"));
                // When this is false, the total column stays 70 wide but shows nothing.
                totalLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTotalAmount"));
                itemGrid.Children.Add(totalLabel);

                Frame quantityFrame = new Frame
                {
                    CornerRadius = 5f,
                    HasShadow = false,
                    Padding = new Thickness(0d),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromRgb(242, 242, 242),
                    Margin = new Thickness(3d)
                };
                Grid.SetColumn(quantityFrame, 2);
                // Hiding the frame removes both buttons. The quantity label is a separate child of
                // the row grid, so it stays visible.
                quantityFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisiblePlus_Minus_SaleReceipt"));

                Grid quantityGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0d
                };

                TapGestureRecognizer quantityGridTap = new TapGestureRecognizer();
                // Taps that land on the inner grid but miss both buttons trigger the quantity
                // command. This includes the empty middle column, where the label usually
                // intercepts the tap first.
                quantityGridTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: page));
                quantityGridTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityGrid.GestureRecognizers.Add(quantityGridTap);

                quantityGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35d) });
                // The 3.5 : 3 : 3.5 split shares the frame's width. A 100-wide column minus 3 of
                // margin on each side leaves 94, giving about 32.9, 28.2 and 32.9. The middle
                // column is left empty so the label can show through.
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5d, GridUnitType.Star) });
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3d, GridUnitType.Star) });
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5d, GridUnitType.Star) });

                SfButton minusButton = new SfButton
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150d
                };
                Grid.SetColumn(minusButton, 0);
                minusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.MinusItemCommand", source: page));
                minusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                minusButton.Content = new Label
                {
                    Text = "-",
                    TextColor = Color.Black,
                    FontSize = 20d,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityGrid.Children.Add(minusButton);

                SfButton plusButton = new SfButton
                {
                    FontSize = 20d,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150d
                };
                Grid.SetColumn(plusButton, 2);
                plusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.PlusItemCommand", source: page));
                plusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                plusButton.Content = new Label
                {
                    Text = "+",
                    TextColor = Color.Black,
                    FontSize = 20d,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityGrid.Children.Add(plusButton);

                quantityFrame.Content = quantityGrid;
                // The frame is added before the quantity label. Because both sit in column 2, the
                // label is drawn on top of the frame.
                itemGrid.Children.Add(quantityFrame);

                Label quantityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)FindResource("FontSmall")
                };
                // With no explicit row, the label uses row 0, the same column as the frame, and is
                // centred over its empty middle part.
                Grid.SetColumn(quantityLabel, 2);
                quantityLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                // The format "#,##0.##" shows at most two decimals and no trailing zeros. For
                // example, 1234.5 becomes "1,234.5" and 2 becomes "2".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0:#,##0.##}"));

                TapGestureRecognizer quantityLabelTap = new TapGestureRecognizer();
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: page));
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The label covers the middle of the control, so it needs its own recognizer bound
                // to the same command as the inner grid.
                quantityLabel.GestureRecognizers.Add(quantityLabelTap);
                itemGrid.Children.Add(quantityLabel);

                cell.View = itemGrid;
                return cell;
            }

            /// <summary>
            /// Returns the first match from the name scope of any bindable parent, or null if no
            /// parent's scope contains the name. Parents without a name scope are skipped.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        INameScope nameScope = NameScope.GetNameScope(bindable);
                        object found = nameScope?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// Only each visual parent's own Resources dictionary is checked, in list order, before
            /// the application-level dictionary. If the key is found nowhere, the result is null.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        return value;
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                return null;
            }
        }
    }
}
