/*
 * Builds in code the list row for one order line: a grid with the item name, its total amount and
 * a quantity box with minus and plus buttons. Display bindings read properties of the row's own
 * item. Every tap and button instead calls a command on the binding context of the element named
 * "MenuPage", and passes the row item as the parameter. Named elements and resources are looked up
 * through parentValues, and resource lookups fall back to application resources. parentValues must
 * be assigned before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FormsControls.Base;
using Syncfusion.XForms.Buttons;

namespace SolveTro.Views
{
    public partial class MenuView : ContentPage, IAnimationPage
    {
        private sealed partial class OrderItemTemplate
        {
            /// <summary>
            /// Ancestor objects, searched in array order by both lookup helpers; because their
            /// loops enumerate it directly, a null array makes LoadDataTemplate throw.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Resolved once and used as the explicit binding source for all four command
                // bindings, because the commands live on the page's binding context and not on the
                // row item.
                object menuPage = FindByName("MenuPage");

                // The name column takes the width left over after the fixed 70 and 100 columns;
                // with no column spacing and a left padding of 5, a 360-wide row gives the name
                // 360 - 5 - 70 - 100 = 185.
                var itemGrid = new Grid
                {
                    ColumnSpacing = 0,
                    Padding = new Thickness(5, 3, 0, 3),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = new GridLength(70) },
                        new ColumnDefinition { Width = new GridLength(100) }
                    }
                };
                // The row background comes from the item itself, so highlighting a line means
                // changing BackgroundColorItem on its item.
                itemGrid.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColorItem");

                var editTap = new TapGestureRecognizer();
                // A tap on the row asks the page to edit this line; the "." parameter binding
                // hands over the whole row item rather than one of its properties.
                editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.EditSubForceModifierCommand", source: menuPage));
                editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                itemGrid.GestureRecognizers.Add(editTap);

                var nameLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = (double)FindResource("FontSmall")
                };
                // Both converters get the whole item through path ".", so the style can depend on
                // any of its properties together.
                nameLabel.SetBinding(Label.FontAttributesProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemToFontAttributeConverter")));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                nameLabel.SetBinding(Label.TextProperty, "ItemNameModifyView");
                itemGrid.Children.Add(nameLabel, 0, 0);

                var amountLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    FontSize = (double)FindResource("FontSmall")
                };
                amountLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                // "{0:C}" formats the amount in the current culture's currency format.
                amountLabel.SetBinding(Label.TextProperty, new Binding("TotalAmount", stringFormat: "{0:C}"));
                amountLabel.SetBinding(VisualElement.IsVisibleProperty, "VisibleTotalAmount");
                itemGrid.Children.Add(amountLabel, 1, 0);

                var quantityFrame = new Frame
                {
                    CornerRadius = 5,
                    HasShadow = false,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F2F2F2"),
                    Margin = new Thickness(3)
                };
                // Hiding this frame removes the box and both buttons, but not the quantity label,
                // which is a separate child of the outer grid.
                quantityFrame.SetBinding(VisualElement.IsVisibleProperty, "IsVisiblePlus_Minus_SaleReceipt");

                // The frame's margin of 3 on each side leaves 94 of the 100 column, which the
                // 3.5:3:3.5 stars split into about 32.9, 28.2 and 32.9; the middle column is left
                // empty for the quantity label drawn over it.
                var quantityGrid = new Grid
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(35) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) },
                        new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) }
                    }
                };

                var quantityTap = new TapGestureRecognizer();
                // Tapping the quantity area sends the item to LabelQuantityCommand, the same
                // command the quantity label uses.
                quantityTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: menuPage));
                quantityTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityGrid.GestureRecognizers.Add(quantityTap);

                var minusButton = new SfButton
                {
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150,
                    Content = new Label
                    {
                        Text = "-",
                        TextColor = Color.Black,
                        FontSize = 20,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                };
                // Minus and plus each send the row item to their own page command, so the page
                // decides how the quantity changes.
                minusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.MinusItemCommand", source: menuPage));
                minusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                quantityGrid.Children.Add(minusButton, 0, 0);

                var plusButton = new SfButton
                {
                    FontSize = 20,
                    BackgroundColor = Color.Transparent,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 150,
                    Content = new Label
                    {
                        Text = "+",
                        TextColor = Color.Black,
                        FontSize = 20,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalTextAlignment = TextAlignment.Center
                    }
                };
                plusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.PlusItemCommand", source: menuPage));
                plusButton.SetBinding(SfButton.CommandParameterProperty, new Binding("."));
                quantityGrid.Children.Add(plusButton, 2, 0);

                quantityFrame.Content = quantityGrid;
                itemGrid.Children.Add(quantityFrame, 2, 0);

                // Added to the same outer cell after the frame, so it is drawn over the box's
                // empty middle column and stays visible when the frame is hidden.
                var quantityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = (double)FindResource("FontSmall")
                };
                quantityLabel.SetBinding(Label.TextColorProperty, new Binding(".", converter: (IValueConverter)FindResource("SOrder_SubItemTextColorConverter")));
                // "#,##0.##" groups thousands and drops trailing zeros: in a culture using comma
                // grouping 1234.5 shows as "1,234.5" and 2 as "2".
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0:#,##0.##}"));

                // The label needs its own recognizer because it lies above the quantity grid and
                // catches taps in that spot.
                var quantityLabelTap = new TapGestureRecognizer();
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.LabelQuantityCommand", source: menuPage));
                quantityLabelTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                quantityLabel.GestureRecognizers.Add(quantityLabelTap);
                itemGrid.Children.Add(quantityLabel, 2, 0);

                // List templates expect a cell, so the grid is wrapped in a ViewCell.
                return new ViewCell { View = itemGrid };
            }

            /// <summary>
            /// Returns the first non-null match in array order, skips entries that are not
            /// Elements, and returns null when nothing matches.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (object value in parentValues)
                {
                    if (value is Element element)
                    {
                        object found = element.FindByName<object>(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }

            /// <summary>
            /// The first VisualElement whose own Resources holds the key wins; only when none does
            /// is the application dictionary used.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object value in parentValues)
                {
                    if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object resource))
                        return resource;
                }
                // The callers cast the result directly, for example to double for font sizes, so a
                // resource of a different type fails at the call site.
                return Application.Current.Resources[key];
            }
        }
    }
}
