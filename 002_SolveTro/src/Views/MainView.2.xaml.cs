/*
 * Builds the visual tree for one store row in the page's list: a white card grid holding the store
 * name, a thin gray separator, and address, phone and opening-note labels, each bound to
 * properties of the row's data item. Tapping the card runs the page binding context's
 * SelectedStoreCommand with the row item as its parameter. The nested loader class only forwards
 * to the page's builder, so its root field must be set before it is called.
 */
using SolveTro.ControlUI;
using SolveTro.Converters;
using SolveTro.Models;
using SolveTro.Services;
using SolveTro.Utility;
using FormsControls.Base;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
    public partial class MainView : ContentPage, IAnimationPage
    {
        //Load Template for dataSource Listview 
        private object LoadDataTemplate()
        {
            // Row 0 takes the remaining height for the name, row 1 is 0.5 units tall for the
            // separator, and rows 2 to 4 size to the address, phone and note labels.
            var mainGrid = new Grid
            {
                BackgroundColor = Color.White,
                Padding = 5,
                RowSpacing = 0,
                Margin = new Thickness(10d, 10d, 10d, 0d),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = new GridLength(0.5) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
            };
            var tapGesture = new TapGestureRecognizer();
            // The binding source is the page itself, so the command is resolved through the page's
            // BindingContext rather than through the row item, which is the cell's own context.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectedStoreCommand", source: this));
            // Path "." binds the whole row item, so the command receives the tapped store object.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            mainGrid.GestureRecognizers.Add(tapGesture);
            // Font sizes come from application resources by key; the lookup throws if the key is
            // absent, and the cast throws if the stored value is not a double.
            var lbStoreName = new Label
            {
                FontSize = (double)Application.Current.Resources[ResourceKeyName.FontMedium.ToString()],
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0d, 10d, 0d, 15d)
            };
            Grid.SetRow(lbStoreName, 0);
            lbStoreName.SetBinding(Label.TextProperty, "Name");
            var boderline = new StackLayout
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(boderline, 1);
            var labelAdress = new Label
            {
                FontSize = (double)Application.Current.Resources[ResourceKeyName.FontSmall.ToString()],
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLines = 3
            };
            Grid.SetRow(labelAdress, 2);
            // For an Address of "12 Main St" the label reads "Address: 12 Main St"; the second
            // binding passes the same value through the converter to decide visibility for each
            // item.
            labelAdress.SetBinding(Label.TextProperty, new Binding("Address", stringFormat: "Address: {0}"));
            labelAdress.SetBinding(VisualElement.IsVisibleProperty, new Binding("Address", converter: new CheckStringEmptyOrNullConverter()));
            var labelPhone = new Label
            {
                FontSize = (double)Application.Current.Resources[ResourceKeyName.FontSmall.ToString()],
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                MaxLines = 2
            };
            Grid.SetRow(labelPhone, 3);
            // Phone uses the same format-and-visibility pattern as the address, capped at two
            // lines.
            labelPhone.SetBinding(Label.TextProperty, new Binding("Phone", stringFormat: "Phone: {0}"));
            labelPhone.SetBinding(VisualElement.IsVisibleProperty, new Binding("Phone", converter: new CheckStringEmptyOrNullConverter()));
            var labelTimeopen = new Label
            {
                FontSize = (double)Application.Current.Resources[ResourceKeyName.FontSmall.ToString()],
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Grid.SetRow(labelTimeopen, 4);
            // The note is shown as stored, with no prefix format.
            labelTimeopen.SetBinding(Label.TextProperty, "StoreOpenTimeNote");
            labelTimeopen.SetBinding(VisualElement.IsVisibleProperty, new Binding("StoreOpenTimeNote", converter: new CheckStringEmptyOrNullConverter()));
            // Each child already carries its row through Grid.SetRow, so the order of adding only
            // affects drawing order.
            mainGrid.Children.Add(lbStoreName);
            mainGrid.Children.Add(boderline);
            mainGrid.Children.Add(labelAdress);
            mainGrid.Children.Add(labelPhone);
            mainGrid.Children.Add(labelTimeopen);
            return mainGrid;
        }

        /// <summary>
        /// Holds the owning page and a parentValues array; calling LoadDataTemplate with a null
        /// root throws a NullReferenceException.
        /// </summary>
        private sealed class StoreItemTemplateLoader
        {
            internal object[] parentValues;
            internal MainView root;

            internal object LoadDataTemplate()
            {
                // Each call builds a fresh grid, so every row gets its own controls and tap
                // recognizer.
                return root.LoadDataTemplate();
            }
        }
    }
}
