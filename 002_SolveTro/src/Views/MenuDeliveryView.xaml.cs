/*
 * Builds a menu delivery page whose two lists draw their rows from code-built templates rather
 * than XAML. The constructor assigns the templates after InitializeComponent, when the named lists
 * exist. LoadDataTemplate builds one grid per item, bound to the item's name, two descriptions,
 * price and image. Tapping a row sends the item to SelectedItemCommand on the page's binding
 * context. Font sizes come from GetStaticResource, which checks page resources before application
 * resources.
 */
using SolveTro.ControlUI;
using SolveTro.Models;
using SolveTro.Utility;
using FormsControls.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuDeliveryView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// The page's animation object; both animation callbacks below are empty.
        /// </summary>
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        public MenuDeliveryView()
        {
            InitializeComponent();
            // A DataTemplate built from a factory delegate calls LoadDataTemplate for each cell it
            // creates, so every row gets its own Grid, labels and tap recognizer rather than
            // sharing one.
            listItem.ItemTemplate = new DataTemplate(LoadDataTemplate);
            // The order list's template comes from a separate object's LoadDataTemplate, built
            // with this page in its parentValues array.
            listOrder.ItemTemplate = new DataTemplate(new s { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        private object LoadDataTemplate()
        {
            var itemGrid = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 2d,
                Margin = new Thickness(0d, 10d, 0d, 5d),
                Padding = new Thickness(10d, 0d, 10d, 0d)
            };

            var tapGesture = new TapGestureRecognizer();
            // The command binding uses the page as its source because inside a row the binding
            // context is the row item; the path reaches the page view model's SelectedItemCommand.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedItemCommand", source: this));
            // The path "." passes the tapped row's item itself as the command parameter.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemGrid.GestureRecognizers.Add(tapGesture);

            // Four star rows share the text height and a fixed 10.5 row holds the separator; the
            // star text column takes the width the auto image column leaves.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10.5d) });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var itemNameLabel = new Label();
            Grid.SetRow(itemNameLabel, 0);
            Grid.SetColumn(itemNameLabel, 0);
            itemNameLabel.SetBinding(Label.TextProperty, new Binding("ItemName"));
            itemNameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
            itemNameLabel.VerticalTextAlignment = TextAlignment.Center;
            // The cast fails with InvalidCastException if the resource under "FontSmall" is not a
            // double.
            itemNameLabel.FontSize = (double)GetStaticResource("FontSmall");
            itemNameLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor"));
            itemNameLabel.FontAttributes = FontAttributes.Bold;
            itemNameLabel.LineBreakMode = LineBreakMode.TailTruncation;
            itemGrid.Children.Add(itemNameLabel);

            var description1Label = new Label();
            Grid.SetRow(description1Label, 1);
            Grid.SetColumn(description1Label, 0);
            description1Label.SetBinding(Label.TextProperty, new Binding("Description1"));
            description1Label.VerticalOptions = LayoutOptions.StartAndExpand;
            description1Label.VerticalTextAlignment = TextAlignment.Center;
            description1Label.FontSize = (double)GetStaticResource("FontSmall");
            description1Label.TextColor = Color.FromHex("#8E8E8E");
            description1Label.MaxLines = 1;
            description1Label.LineBreakMode = LineBreakMode.TailTruncation;
            itemGrid.Children.Add(description1Label);

            var description2Label = new Label();
            Grid.SetRow(description2Label, 2);
            Grid.SetColumn(description2Label, 0);
            description2Label.SetBinding(Label.TextProperty, new Binding("Description2"));
            description2Label.VerticalOptions = LayoutOptions.StartAndExpand;
            description2Label.VerticalTextAlignment = TextAlignment.Center;
            description2Label.FontSize = (double)GetStaticResource("FontSmall");
            description2Label.TextColor = Color.FromHex("#8E8E8E");
            description2Label.MaxLines = 1;
            description2Label.LineBreakMode = LineBreakMode.TailTruncation;
            itemGrid.Children.Add(description2Label);

            var priceLabel = new Label();
            Grid.SetRow(priceLabel, 3);
            Grid.SetColumn(priceLabel, 0);
            priceLabel.SetBinding(Label.TextProperty, new Binding("PriceInMenu"));
            // End alignment pins the price to the bottom of its row, under the two descriptions.
            priceLabel.VerticalOptions = LayoutOptions.End;
            priceLabel.VerticalTextAlignment = TextAlignment.Center;
            priceLabel.FontSize = (double)GetStaticResource("FontSmall");
            priceLabel.TextColor = Color.Black;
            priceLabel.LineBreakMode = LineBreakMode.TailTruncation;
            itemGrid.Children.Add(priceLabel);

            var itemImage = new Image();
            Grid.SetRow(itemImage, 0);
            // The image spans the four text rows so the 75 by 75 picture sits beside all the text
            // in the auto column.
            Grid.SetRowSpan(itemImage, 4);
            Grid.SetColumn(itemImage, 1);
            itemImage.VerticalOptions = LayoutOptions.Center;
            itemImage.HorizontalOptions = LayoutOptions.Center;
            itemImage.WidthRequest = 75d;
            itemImage.HeightRequest = 75d;
            itemImage.Aspect = Aspect.AspectFill;
            itemImage.SetBinding(Image.SourceProperty, new Binding("UrlItemImage"));
            // When VisibleItemImage is false the image is hidden and takes no space, so the auto
            // column can shrink to nothing.
            itemImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleItemImage"));
            itemGrid.Children.Add(itemImage);

            var imagePlaceholder = new BoxView();
            Grid.SetRow(imagePlaceholder, 0);
            Grid.SetRowSpan(imagePlaceholder, 3);
            Grid.SetColumn(imagePlaceholder, 1);
            imagePlaceholder.HeightRequest = 75d;
            // Zero width adds nothing to the auto column, while the 75 height request across rows
            // 0 to 2 keeps those rows tall even when the image is hidden.
            imagePlaceholder.WidthRequest = 0d;
            itemGrid.Children.Add(imagePlaceholder);

            var separator = new StackLayout();
            Grid.SetRow(separator, 4);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            // The 10 top margin inside the 10.5 row leaves a 0.5 tall band, so the gray background
            // shows as a thin line across both columns.
            separator.Margin = new Thickness(0d, 10d, 0d, 0d);
            separator.BackgroundColor = Color.LightGray;
            separator.HorizontalOptions = LayoutOptions.Fill;
            itemGrid.Children.Add(separator);

            return itemGrid;
        }

        private object GetStaticResource(string key)
        {
            // Page resources are checked first, so a key defined on this page overrides the
            // application-wide value.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // The ResourceDictionary indexer throws KeyNotFoundException when the key is also
            // missing from application resources.
            return Application.Current.Resources[key];
        }
    }
}
