/*
 * Builds in code the view for one menu item: a white grid with the name, two description lines and
 * the price stacked on the left, an optional image on the right, and a thin gray line underneath.
 * The labels and image bind to properties of the item that becomes the view's binding context. The
 * tap gesture instead binds its command to the page's own binding context and passes the item as
 * the parameter. Font sizes come from FindStaticResource, which looks in the page's resources
 * first and then in the application's.
 */
using FormsControls.Base;
using Xamarin.Forms;

namespace SolveTro.Views
{

    public partial class MenuFromTableView : ContentPage, IAnimationPage
    {
        /// <summary>
        /// Each call creates a new grid with its own children and bindings, so one call is needed
        /// for each row shown. Nothing is bound until a binding context is assigned.
        /// </summary>
        object LoadDataTemplate()
        {
            var productView = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 2,
                Margin = new Thickness(0, 10, 0, 5),
                Padding = new Thickness(10, 0, 10, 0),
            };
            var gesture = new TapGestureRecognizer();
            // The source here is the page, so the path resolves against the page's binding context
            // rather than the row's item. Without it, the command would be looked up on the item.
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedItemCommand", source: this));
            // The path "." passes the whole bound item to the command.
            gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            productView.GestureRecognizers.Add(gesture);

            // The four star rows split whatever height is left after the fixed last row. For
            // example, a row 85.5 high gives 10.5 to the last row and 18.75 to each star row.
            productView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            productView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            productView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            productView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            productView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10.5) });
            // The star column takes all width left over after the auto column has sized itself to
            // the image.
            productView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            productView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var itemNameLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)FindStaticResource("FontSmall"),
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(itemNameLabel, 0);
            Grid.SetColumn(itemNameLabel, 0);
            itemNameLabel.SetBinding(Label.TextProperty, new Binding("ItemName"));
            itemNameLabel.SetBinding(Label.TextColorProperty, new Binding("TextColor"));
            productView.Children.Add(itemNameLabel);

            var description1Label = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)FindStaticResource("FontSmall"),
                TextColor = Color.FromRgb(142, 142, 142),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            Grid.SetRow(description1Label, 1);
            Grid.SetColumn(description1Label, 0);
            description1Label.SetBinding(Label.TextProperty, new Binding("Description1"));
            productView.Children.Add(description1Label);

            var description2Label = new Label
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)FindStaticResource("FontSmall"),
                TextColor = Color.FromRgb(142, 142, 142),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            Grid.SetRow(description2Label, 2);
            Grid.SetColumn(description2Label, 0);
            description2Label.SetBinding(Label.TextProperty, new Binding("Description2"));
            productView.Children.Add(description2Label);

            var priceLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = (double)FindStaticResource("FontSmall"),
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            Grid.SetRow(priceLabel, 3);
            Grid.SetColumn(priceLabel, 0);
            priceLabel.SetBinding(Label.TextProperty, new Binding("PriceInMenu"));
            productView.Children.Add(priceLabel);

            // The image spans the four text rows in the right column. When VisibleItemImage is
            // false, it drops out of the layout.
            var itemImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 75,
                HeightRequest = 75,
                Aspect = Aspect.AspectFill
            };
            Grid.SetRow(itemImage, 0);
            Grid.SetRowSpan(itemImage, 4);
            Grid.SetColumn(itemImage, 1);
            itemImage.SetBinding(Image.SourceProperty, new Binding("UrlItemImage"));
            itemImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleItemImage"));
            productView.Children.Add(itemImage);

            // The spacer keeps the first three rows at least 75 high even when the image is
            // hidden. Its zero width lets the auto column shrink when there is no image.
            var spacer = new BoxView
            {
                HeightRequest = 75,
                WidthRequest = 0
            };
            Grid.SetRow(spacer, 0);
            Grid.SetRowSpan(spacer, 3);
            Grid.SetColumn(spacer, 1);
            productView.Children.Add(spacer);

            // The separator has no children and shows only its background. Its 10 top margin
            // inside the 10.5 row leaves about 0.5 of height as the visible line.
            var separator = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(separator, 4);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 2);
            productView.Children.Add(separator);

            return productView;
        }

        object FindStaticResource(string key)
        {
            // If the page has no resources, or the key is missing from them, the lookup moves on
            // to the application's dictionary. That indexer throws if the key is missing there
            // too.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
