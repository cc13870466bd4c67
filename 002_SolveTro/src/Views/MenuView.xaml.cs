/*
 * Builds the row template for a category list and reads font sizes from resources. Each row shows
 * the category name above a thin gray line, and tapping it runs SelectedCategoryCommand from
 * MenuPage's binding context with that row's item as the parameter. The animation hooks do
 * nothing.
 */
using Xamarin.Forms;
using SolveTro.Utility;
using Xamarin.Auth;
using NLog;
using UserDialogs = Acr.UserDialogs;
using ZXing;
using ZXing.Net.Mobile.Forms;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Syncfusion.DataSource.Extensions;
using FFImageLoading.Forms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using FormsControls.Base;
using Xamarin.Essentials;
using System.Diagnostics.Contracts;

namespace SolveTro.Views
{
    public partial class MenuView : ContentPage, IAnimationPage
    {
        public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

        public void OnAnimationStarted(bool isPopAnimation)
        {
        }

        public void OnAnimationFinished(bool isPopAnimation)
        {
        }

        private DataTemplate CreateCategoryTemplate()
        {
            // The factory runs once for each row, so every row gets its own grid, gesture and
            // bindings.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    BackgroundColor = Color.White,
                    RowSpacing = 0d,
                    Padding = new Thickness(10d, 0d, 10d, 0d)
                };

                var tapGesture = new TapGestureRecognizer();
                // The binding goes through MenuPage because the row's own binding context is the
                // category item and not the page's view model.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedCategoryCommand", source: MenuPage));
                // "." passes the whole category item as the command parameter.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(tapGesture);

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // This 0.5-unit row holds the separator under the name.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5d) });

                var lblName = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = GetFontResource("FontMedium"),
                    TextColor = Color.Black
                };
                // Binds to the lowercase "name" property of each item.
                lblName.SetBinding(Label.TextProperty, new Binding("name"));
                Grid.SetRow(lblName, 0);
                grid.Children.Add(lblName);

                var separator = new StackLayout
                {
                    BackgroundColor = Color.LightGray,
                    HorizontalOptions = LayoutOptions.Fill
                };
                Grid.SetRow(separator, 1);
                grid.Children.Add(separator);

                return grid;
            });
        }

        private double GetFontResource(string key)
        {
            // Page resources take precedence, and a key missing there falls back to the
            // application dictionary. The cast fails if the stored value is not a double.
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
            {
                return (double)pageValue;
            }
            return (double)Application.Current.Resources[key];
        }
    }
}
