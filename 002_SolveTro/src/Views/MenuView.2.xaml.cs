/*
 * Builds in code the item templates for the page's three lists: listItem, listCategory and
 * listOrder. The constructor first runs InitializeComponent, then sets each template. The listItem
 * template makes one grid per menu item. It shows the item's name, two description lines, the
 * price and an image, with a gray strip below them. A tap on a row sends that row's item to
 * SelectedItemCommand on the page's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MenuView : ContentPage, FormsControls.Base.IAnimationPage
    {
        public MenuView()
        {
            // Must run first, because it assigns listItem, listCategory, listOrder and MenuPage,
            // which the rest of the constructor and the template use.
            InitializeComponent();
            // The lambda runs once for every row the list creates, so every row gets its own grid,
            // labels and tap recognizer.
            var dataTemplate = new DataTemplate(() =>
            {
                var itemNameLabel = new Label { FontSize = (double)Application.Current.Resources["FontSmall"], FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center };
                // The text colour is bound per item through TextColor, so each item can set its
                // own name colour.
                itemNameLabel.SetBinding(Label.TextProperty, "ItemName");
                itemNameLabel.SetBinding(Label.TextColorProperty, "TextColor");

                var description1Label = new Label { FontSize = (double)Application.Current.Resources["FontSmall"], TextColor = Color.FromRgb(142, 142, 142), MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.StartAndExpand, VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center };
                description1Label.SetBinding(Label.TextProperty, "Description1");

                var description2Label = new Label { FontSize = (double)Application.Current.Resources["FontSmall"], TextColor = Color.FromRgb(142, 142, 142), MaxLines = 1, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.StartAndExpand, VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center };
                description2Label.SetBinding(Label.TextProperty, "Description2");

                var priceLabel = new Label { FontSize = (double)Application.Current.Resources["FontSmall"], TextColor = Color.Black, LineBreakMode = LineBreakMode.TailTruncation, VerticalOptions = LayoutOptions.End, VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center };
                priceLabel.SetBinding(Label.TextProperty, "PriceInMenu");

                // The image is 75 by 75 and fills its cell with AspectFill. Items whose
                // VisibleItemImage is false hide it.
                var itemImage = new Image
                {
                    HeightRequest = 75,
                    WidthRequest = 75,
                    Aspect = Aspect.AspectFill,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                itemImage.SetBinding(Image.SourceProperty, "UrlItemImage");
                itemImage.SetBinding(IsVisibleProperty, "VisibleItemImage");

                // The grid has four equal star rows for the text and a fixed 10.5 row at the
                // bottom. Column 0 stretches, and column 1 is sized to the image.
                var grid = new Grid
                {
                    BackgroundColor = Color.White,
                    RowSpacing = 2,
                    Margin = new Thickness(0, 10, 0, 5),
                    Padding = new Thickness(10, 0, 10, 0),
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = new GridLength(10.5) }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Children =
                    {
                        { itemNameLabel, 0, 0 },
                        { description1Label, 0, 1 },
                        { description2Label, 0, 2 },
                        { priceLabel, 0, 3 },
                        { itemImage, 1, 2, 0, 4 },
                        {new BoxView {HeightRequest = 75, WidthRequest = 0
                        }, 1, 2, 0, 3 },
                        {new StackLayout
                        {
                            // This strip spans both columns in the last row. The 10 top margin
                            // sits inside that 10.5 row, leaving a thin gray band that separates
                            // the rows.
                            Margin=new Thickness(0,10,0,0),
                            HorizontalOptions=LayoutOptions.Fill,
                            BackgroundColor = Color.LightGray,

                        }, 0, 2, 4, 5 }
                    }
                };
                // Each grid gets its own NameScope.
                NameScope.SetNameScope(grid, new NameScope());
                var tapGestureRecognizer = new TapGestureRecognizer();
                // The binding source is the MenuPage element, not the row. So the command comes
                // from the page's view model, while the row's own binding context is the item.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = MenuPage, Path = "BindingContext.SelectedItemCommand" });
                // Path "." passes the tapped item itself as the command parameter.
                tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
                grid.GestureRecognizers.Add(tapGestureRecognizer);
                return grid;
            });
            listItem.ItemTemplate = dataTemplate;
            listCategory.ItemTemplate = CreateCategoryTemplate();
            // The order template gets this page through parentValues, and its LoadDataTemplate
            // method builds each row's view.
            listOrder.ItemTemplate = new DataTemplate(new OrderItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }
    }
}
