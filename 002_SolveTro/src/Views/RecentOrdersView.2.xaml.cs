/*
 * Builds the recent-orders page in code as one full-page AbsoluteLayout that stacks four layers:
 * the receipt list, an order-detail overlay, a QR code overlay and a busy layer. Each layer is
 * shown or hidden through bindings to the page's view model, which ViewModelLocator wires in.
 * InitializeComponent creates the named controls, registers them in the page's name scope and
 * stores them in fields, then adds the layers in order, so each later layer draws above the
 * earlier ones. Shared helpers build the repeated header pieces and overlays, and FindResource
 * looks up sizes and colors in page resources first, then in application resources. Two nested
 * inflator classes supply the list item templates.
 */
using System.Collections.Generic;
using SolveTro.Converters;
using SolveTro.Styles;
using SolveTro.Utility;
using FFImageLoading.Forms;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using ListSelectionMode = Syncfusion.ListView.XForms.SelectionMode;

namespace SolveTro.Views {

    public partial class RecentOrdersView : global::Xamarin.Forms.ContentPage, global::FormsControls.Base.IAnimationPage {

        /// <summary>
        /// Each field is assigned once in InitializeComponent to the same control that is
        /// registered under that name, so a name lookup and a field access reach the same instance.
        /// </summary>
        private RecentOrdersView RecentOrdersPage;
        private SfListView ListReceipts;
        private SfRadioGroup radioGroup;
        private SfRadioButton rdPickUp;
        private SfRadioButton rdDelivery;
        /// <summary>
        /// Full-page layer added after both overlays, so while IsBusy is true it lies above
        /// everything except the busy indicator.
        /// </summary>
        private StackLayout viewPreventMulitiClick;

        /// <summary>
        /// Resources must be replaced before the first FindResource call. After that, only
        /// ViewOrderHistoryStyle lives on the page, so keys such as FontMedium resolve from
        /// application resources. The Add to bag button and the QR code button both sit in row 3 of
        /// the detail grid, and both take their visibility from AddToBagVisible, the button through
        /// CheckBoxNoVisibleConverter. The barcode is encoded at 900 pixels square on Android, 400
        /// on iOS and 300 elsewhere. Pick-Up starts checked.
        /// </summary>
        private void InitializeComponent() {
            var receiptList = new SfListView();
            var deliveryTypeGroup = new SfRadioGroup();
            var pickUpRadio = new SfRadioButton();
            var deliveryRadio = new SfRadioButton();
            var preventClickLayout = new StackLayout();
            var rootLayout = new AbsoluteLayout();

            var nameScope = Xamarin.Forms.Internals.NameScope.GetNameScope(this) ?? new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, nameScope);
            RegisterName(nameScope, "RecentOrdersPage", this);
            RegisterName(nameScope, "ListReceipts", receiptList);
            RegisterName(nameScope, "radioGroup", deliveryTypeGroup);
            RegisterName(nameScope, "rdPickUp", pickUpRadio);
            RegisterName(nameScope, "rdDelivery", deliveryRadio);
            RegisterName(nameScope, "viewPreventMulitiClick", preventClickLayout);
            this.RecentOrdersPage = this;
            this.ListReceipts = receiptList;
            this.radioGroup = deliveryTypeGroup;
            this.rdPickUp = pickUpRadio;
            this.rdDelivery = deliveryRadio;
            this.viewPreventMulitiClick = preventClickLayout;

            Resources = new ResourceDictionary();
            Resources.Add("ViewOrderHistoryStyle", new ViewOrderHistoryStyle());
            NavigationPage.SetHasNavigationBar(this, false);
            SetValue(ViewModelLocator.AutoWireViewModelProperty, true);

            // Recent orders list
            var mainGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = GridLength.Star },
                }
            };
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);

            var titleLabel = new Label {
                Text = "Recent Orders",
                TextColor = Color.Black,
                FontSize = FindResource<double>("FontMedium"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(titleLabel, 0);
            mainGrid.Children.Add(titleLabel);
            mainGrid.Children.Add(CreateIconButton("ic_back.png", "BackCommand", LayoutOptions.Start));
            mainGrid.Children.Add(CreateIconButton("ic_refresh_blue.png", "RefreshCommand", LayoutOptions.End));
            mainGrid.Children.Add(CreateSeparator());

            Grid.SetRow(receiptList, 2);
            receiptList.VerticalOptions = LayoutOptions.FillAndExpand;
            receiptList.HorizontalOptions = LayoutOptions.FillAndExpand;
            receiptList.AutoFitMode = AutoFitMode.Height;
            receiptList.SetBinding(SfListView.ItemsSourceProperty, "ListReceipts");
            receiptList.SelectionMode = ListSelectionMode.Multiple;
            receiptList.SelectionBackgroundColor = Color.Transparent;
            receiptList.SetBinding(VisualElement.IsVisibleProperty, "IsVisibleListForceModifier");
            var receiptTemplateInflator = new RecentOrdersView_Resources_DataTemplate_SfListView();
            var receiptTemplate = new DataTemplate(receiptTemplateInflator.LoadDataTemplate);
            receiptTemplateInflator.parentValues = new object[] { receiptTemplate, receiptList, mainGrid, rootLayout, this };
            receiptTemplateInflator.root = this;
            receiptList.ItemTemplate = receiptTemplate;
            mainGrid.Children.Add(receiptList);
            rootLayout.Children.Add(mainGrid);

            // Order detail overlay
            var detailOverlay = CreateOverlay("IsVisibleDetailOrder");
            var detailGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowSpacing = 0,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto },
                }
            };
            detailGrid.Children.Add(CreateDateLabel());
            detailGrid.Children.Add(CreateIconButton("ic_back.png", "CloseOrderDetailCommand", LayoutOptions.Start));
            detailGrid.Children.Add(CreateTotalLabel());
            detailGrid.Children.Add(CreateSeparator());

            var detailList = new SfListView {
                SelectionMode = ListSelectionMode.Single,
                VerticalOptions = LayoutOptions.FillAndExpand,
                SelectionBackgroundColor = Color.Transparent,
                BackgroundColor = Color.White,
                IsStickyHeader = true,
                AutoFitMode = AutoFitMode.Height
            };
            Grid.SetRow(detailList, 2);
            detailList.SetBinding(SfListView.ItemsSourceProperty, "ListOrderDetail");
            detailList.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 0, 10, 0));
            var detailTemplateInflator = new RecentOrdersView_Resources_DataTemplate_SfListView_1();
            var detailTemplate = new DataTemplate(detailTemplateInflator.LoadDataTemplate);
            detailTemplateInflator.parentValues = new object[] { detailTemplate, detailList, detailGrid, detailOverlay, rootLayout, this };
            detailTemplateInflator.root = this;
            detailList.ItemTemplate = detailTemplate;
            detailGrid.Children.Add(detailList);

            var qrCodeButton = new SfButton {
                Margin = new Thickness(10),
                Text = "View QR Code",
                FontAttributes = FontAttributes.Bold,
                FontSize = FindResource<double>("FontMedium"),
                TextColor = Color.White,
                BackgroundColor = new Color(0.2D, 0.2D, 0.2D, 1D),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = FindResource<double>("HeightDefaultButton")
            };
            Grid.SetRow(qrCodeButton, 3);
            qrCodeButton.SetBinding(SfButton.CommandProperty, "QRCodeGenerateCommand");
            qrCodeButton.SetBinding(SfButton.CommandParameterProperty, "ReceiptCurrent");
            qrCodeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddToBagVisible", converter: new CheckBoolNoVisibleConverter()));
            detailGrid.Children.Add(qrCodeButton);

            var addToBagGrid = new Grid {
                Margin = new Thickness(10),
                RowDefinitions = {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Star },
                }
            };
            Grid.SetRow(addToBagGrid, 3);
            addToBagGrid.SetBinding(VisualElement.IsVisibleProperty, "AddToBagVisible");

            Grid.SetRow(deliveryTypeGroup, 0);
            deliveryTypeGroup.HorizontalOptions = LayoutOptions.CenterAndExpand;
            deliveryTypeGroup.VerticalOptions = LayoutOptions.Center;
            deliveryTypeGroup.Orientation = StackOrientation.Horizontal;

            pickUpRadio.Text = "Pick-Up";
            pickUpRadio.IsChecked = true;
            pickUpRadio.StateChanged += rdPickUp_StateChanged;
            pickUpRadio.FontSize = FindResource<double>("FontMedium");
            pickUpRadio.CheckedColor = Color.Green;
            pickUpRadio.UncheckedColor = Color.Gray;
            deliveryTypeGroup.Children.Add(pickUpRadio);

            deliveryRadio.Text = "Delivery";
            deliveryRadio.StateChanged += rdDelivery_StateChanged;
            deliveryRadio.FontSize = FindResource<double>("FontMedium");
            deliveryRadio.CheckedColor = Color.Green;
            deliveryRadio.UncheckedColor = Color.Gray;
            deliveryTypeGroup.Children.Add(deliveryRadio);
            addToBagGrid.Children.Add(deliveryTypeGroup);

            var addToBagButton = new SfButton {
                Text = "Add to bag",
                FontAttributes = FontAttributes.Bold,
                FontSize = FindResource<double>("FontMedium"),
                TextColor = Color.White,
                BackgroundColor = new Color(0.13333334028720856D, 0.7098039388656616D, 0.45098039507865906D, 1D),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = FindResource<double>("HeightDefaultButton")
            };
            Grid.SetRow(addToBagButton, 1);
            addToBagButton.SetBinding(SfButton.CommandProperty, "AddToBagCommand");
            addToBagGrid.Children.Add(addToBagButton);
            detailGrid.Children.Add(addToBagGrid);

            detailOverlay.Content = detailGrid;
            rootLayout.Children.Add(detailOverlay);

            // QR code overlay
            var qrCodeOverlay = CreateOverlay("IsVisibleQRCode");
            var qrCodeGrid = new Grid {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                RowDefinitions = {
                    new RowDefinition { Height = new GridLength(50) },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(7, GridUnitType.Star) },
                }
            };
            qrCodeGrid.Children.Add(CreateDateLabel());
            qrCodeGrid.Children.Add(CreateIconButton("ic_back.png", "CloseQRCodeCommand", LayoutOptions.Start));
            qrCodeGrid.Children.Add(CreateTotalLabel());
            qrCodeGrid.Children.Add(CreateSeparator());

            var customerInfo = new StackLayout {
                Padding = new Thickness(10, 20, 10, 20),
                Spacing = 5
            };
            Grid.SetRow(customerInfo, 2);

            var customerNameLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("FontBig"),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            customerNameLabel.SetBinding(Label.TextProperty, "ReceiptCurrent.PhoneAppCustomerName");
            customerInfo.Children.Add(customerNameLabel);

            var customerPhoneLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("FontLarge"),
                TextColor = Color.Gray
            };
            customerPhoneLabel.SetBinding(Label.TextProperty, "ReceiptCurrent.CurrentCustomerPhone");
            customerInfo.Children.Add(customerPhoneLabel);

            var ticketLabel = new Label {
                HorizontalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("FontLarge"),
                TextColor = Color.Gray
            };
            ticketLabel.SetBinding(Label.TextProperty, new Binding("ReceiptCurrent.SaleReceiptNumber", stringFormat: "Ticket #: {0}"));
            customerInfo.Children.Add(ticketLabel);
            qrCodeGrid.Children.Add(customerInfo);

            int barcodeSize = Device.RuntimePlatform == Device.Android ? 900 : Device.RuntimePlatform == Device.iOS ? 400 : 300;
            var barcodeView = new ZXingBarcodeImageView {
                BarcodeFormat = ZXing.BarcodeFormat.QR_CODE,
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BarcodeOptions = new ZXing.Common.EncodingOptions {
                    Width = barcodeSize,
                    Height = barcodeSize
                }
            };
            Grid.SetRow(barcodeView, 3);
            barcodeView.SetBinding(ZXingBarcodeImageView.BarcodeValueProperty, "QRCodeValue");
            qrCodeGrid.Children.Add(barcodeView);

            qrCodeOverlay.Content = qrCodeGrid;
            rootLayout.Children.Add(qrCodeOverlay);

            // Busy overlay
            preventClickLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            preventClickLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            AbsoluteLayout.SetLayoutBounds(preventClickLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(preventClickLayout, AbsoluteLayoutFlags.All);
            preventClickLayout.BackgroundColor = FindResource<Color>("TranparentBackgroundColor");
            preventClickLayout.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootLayout.Children.Add(preventClickLayout);

            var busyIndicator = new CachedImage {
                HeightRequest = 20,
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                Source = Xamarin.Forms.ImageSource.FromFile("Activity_Indicator.gif")
            };
            AbsoluteLayout.SetLayoutBounds(busyIndicator, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(busyIndicator, AbsoluteLayoutFlags.All);
            busyIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            rootLayout.Children.Add(busyIndicator);

            Content = rootLayout;
        }

        /// <summary>
        /// Registers the element under the name and copies the name into StyleId only when StyleId
        /// is unset, so an existing StyleId is kept.
        /// </summary>
        private static void RegisterName(Xamarin.Forms.Internals.INameScope nameScope, string name, Element element) {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null) {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Searches page resources first and then application resources. When Application.Current
        /// is null, only the page is searched. A missing key throws KeyNotFoundException. The cast
        /// is an unboxing cast, so a value stored as an int and read as a double throws
        /// InvalidCastException instead of converting.
        /// </summary>
        private T FindResource<T>(string key) {
            object value;
            if (Resources.TryGetValue(key, out value)
                || (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))) {
                return (T)value;
            }
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// Every header icon button is sized from SizeButton_Back and placed in row 0. The command
        /// is bound by path against the binding context the button inherits from the page.
        /// </summary>
        private SfButton CreateIconButton(string icon, string commandPath, LayoutOptions horizontalOptions) {
            double size = FindResource<double>("SizeButton_Back");
            var button = new SfButton {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = horizontalOptions,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(10),
                Content = new CachedImage {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = size,
                    WidthRequest = size,
                    Source = Xamarin.Forms.ImageSource.FromFile(icon)
                }
            };
            Grid.SetRow(button, 0);
            button.SetBinding(SfButton.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// Row 1 of each grid is 0.5 high, so this bar fills it exactly.
        /// </summary>
        private static StackLayout CreateSeparator() {
            var separator = new StackLayout {
                HeightRequest = 0.5,
                BackgroundColor = Color.Gray
            };
            Grid.SetRow(separator, 1);
            return separator;
        }

        private Label CreateDateLabel() {
            var label = new Label {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                FontSize = FindResource<double>("FontMedium"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(label, 0);
            // If the bound value is a DateTime, HH gives the 24-hour hour and tt then adds the
            // AM/PM marker, for example 14:05 PM.
            label.SetBinding(Label.TextProperty, new Binding("ReceiptCurrent.DateCreatedFormat", stringFormat: "{0:MM/dd/yyyy HH:mm tt}"));
            return label;
        }

        private Label CreateTotalLabel() {
            var label = new Label {
                TextColor = Color.Gray,
                FontSize = FindResource<double>("FontMedium"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                Padding = new Thickness(0, 0, 10, 0)
            };
            Grid.SetRow(label, 0);
            // C formats as currency in the current culture, for example 12.5 becomes $12.50 under
            // en-US.
            label.SetBinding(Label.TextProperty, new Binding("ReceiptCurrent.TotalFinal", stringFormat: "{0:C}"));
            return label;
        }

        /// <summary>
        /// Bounds of 0,0,1,1 with all-proportional flags make the overlay cover the whole
        /// AbsoluteLayout. The caller sets Content.
        /// </summary>
        private ContentView CreateOverlay(string visibilityPath) {
            var overlay = new ContentView {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = FindResource<Color>("TranparentBackgroundColor")
            };
            AbsoluteLayout.SetLayoutBounds(overlay, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(overlay, AbsoluteLayoutFlags.All);
            overlay.SetBinding(VisualElement.IsVisibleProperty, visibilityPath);
            return overlay;
        }

        /// <summary>
        /// Only root is used when loading, and it must be set before the list asks for its first
        /// item. parentValues is stored but not read.
        /// </summary>
        private sealed class RecentOrdersView_Resources_DataTemplate_SfListView {
            internal object[] parentValues;
            internal RecentOrdersView root;

            internal object LoadDataTemplate() {
                return root.LoadReceiptTemplate();
            }
        }

        /// <summary>
        /// The order-line row of the detail list: check box (dish lines only), name, quantity and
        /// amount; a tap runs OnClickItemViewOrderCommand with the line.
        /// </summary>
        private sealed class RecentOrdersView_Resources_DataTemplate_SfListView_1 {
            internal object[] parentValues;
            internal RecentOrdersView root;

            internal object LoadDataTemplate() {
                // The four columns hold the check box (40), name (star), quantity (30) and amount
                // (60).
                var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0, Padding = new Thickness(5, 3, 0, 3) };
                var tap = new TapGestureRecognizer();
                // The cell's binding context is the order line, so the command is reached through
                // the page's BindingContext by using root as the binding source.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnClickItemViewOrderCommand", source: root));
                // The path "." passes the whole order line as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

                var checkBox = new SfCheckBox {
                    CheckedColor = Color.FromHex("#22B573"),
                    CornerRadius = 30,
                    UncheckedColor = Color.Gray,
                    TickColor = Color.White,
                    Padding = new Thickness(0, 5, 0, 5),
                    Margin = new Thickness(0)
                };
                checkBox.SetBinding(SfCheckBox.IsCheckedProperty, "IsCheck", BindingMode.TwoWay);
                checkBox.SetBinding(VisualElement.IsVisibleProperty, "IsItemGroup");
                // The page's handler is attached to every row's check box.
                checkBox.StateChanged += root.SfCheckBox_StateChanged;
                grid.Children.Add(checkBox, 0, 0);
                grid.Children.Add(new BoxView { HeightRequest = 10 }, 0, 0);

                var nameLabel = new Label {
                    FontSize = root.FindResource<double>("FontSmall"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black
                };
                nameLabel.SetBinding(Label.TextProperty, "ItemNameModifyView");
                // The converter receives the whole line, not a single property, to choose the
                // name's font attributes.
                nameLabel.SetBinding(Label.FontAttributesProperty, new Binding(".", converter: new ViewOrder_SubItemToFontAttributeConverter()));
                grid.Children.Add(nameLabel, 1, 0);

                var quantityLabel = new Label {
                    FontSize = root.FindResource<double>("FontSmall"),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Gray
                };
                // The format drops trailing zeros and groups thousands, for example 2 becomes x2,
                // 1.5 becomes x1.5 and 1234 becomes x1,234 under en-US.
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "x{0:#,##0.##}"));
                grid.Children.Add(quantityLabel, 2, 0);

                var amountLabel = new Label {
                    FontSize = root.FindResource<double>("FontSmall"),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.Gray
                };
                amountLabel.SetBinding(Label.TextProperty, new Binding("TotalAmount", stringFormat: "{0:C}"));
                amountLabel.SetBinding(VisualElement.IsVisibleProperty, "VisibleTotalAmount");
                grid.Children.Add(amountLabel, 3, 0);

                // SfListView takes the row wrapped in a ViewCell.
                return new ViewCell { View = grid };
            }
        }
    }
}
