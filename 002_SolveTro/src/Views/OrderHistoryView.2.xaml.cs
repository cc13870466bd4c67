using SolveTro.ViewModels;
using Syncfusion.SfDataGrid.XForms;
using System;
using Xamarin.Forms;
using FormsControls.Base;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace SolveTro.Views
{
    public partial class OrderHistoryView : ContentPage, IAnimationPage
    {
        private OrderHistoryViewModel viewModel;

        public OrderHistoryView(string typeui)
        {
            try
            {
                // Both branches run the same setup, so the value of typeui does not change how the
                // page is built.
                if (typeui == "OrderHistory")
                {
                    InitializeComponent();
                    Expander1.ExpandedChanged += OrderheaderExpander;
                    Expander2.ExpandedChanged += OrderItemExpander;
                }
                else
                {

                    InitializeComponent();
                    Expander1.ExpandedChanged += OrderheaderExpander;
                    Expander2.ExpandedChanged += OrderItemExpander;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cell template showing the order creation date.
        /// </summary>
        private static DataTemplate DateCreatedCellTemplate => CreateCellTemplate("DateCreatedFormat", "{0:M/d/yyyy hh:mm tt}");

        /// <summary>
        /// Cell template showing the sale receipt number.
        /// </summary>
        private static DataTemplate SaleReceiptNumberCellTemplate => CreateCellTemplate("SaleReceiptNumber", null);

        /// <summary>
        /// Cell template showing the order total as currency.
        /// </summary>
        private static DataTemplate TotalAmountCellTemplate => CreateCellTemplate("TotalAmount", "{0:C}");

        /// <summary>
        /// Cell template showing the order comments.
        /// </summary>
        private static DataTemplate CommentsCellTemplate => CreateCellTemplate("Comments", null);

        /// <summary>
        /// Builds a centred grid cell label bound to the given path, coloured by the row's item colours.
        /// </summary>
        /// <param name="path"> The binding path of the displayed value.</param>
        /// <param name="stringFormat"> The optional format of the displayed value.</param>
        /// <returns> The data template creating the cell label. </returns>
        private static DataTemplate CreateCellTemplate(string path, string stringFormat)
        {
            // The factory runs once per cell, so each cell gets its own label. Text colour and
            // background are bound to the row item's ColorItem and BackgroundColorItem.
            return new DataTemplate(() =>
            {
                var label = new Label();
                Grid.SetColumn(label, 0);
                label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
                label.SetDynamicResource(Label.FontSizeProperty, "FontMicro");
                label.VerticalOptions = LayoutOptions.FillAndExpand;
                label.HorizontalOptions = LayoutOptions.FillAndExpand;
                label.HorizontalTextAlignment = TextAlignment.Center;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.SetBinding(Label.TextColorProperty, new Binding("ColorItem"));
                label.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColorItem"));
                return label;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Expander1.ExpandedChanged -= OrderheaderExpander;
            Expander2.ExpandedChanged -= OrderItemExpander;
            // Clearing the sort comparers, group descriptions and source releases the grid's hold
            // on the order list when the page goes away.
            dataGrid.SortComparers.Clear();
            // OnAppearing attaches the handlers and binds the source again, so a page instance
            // shown again keeps its expanders linked and its orders listed.
            dataGrid.GroupColumnDescriptions.Clear();
            dataGrid.ItemsSource = null;

        }

        /// <summary>
        /// This Method is used to animate the viewListExpanded and viewDetailsExpanded when the page is appearing.
        /// </summary>
        /// <returns> A task that completes when the animation has finished. </returns>
        private async Task OrderHistoryAnimation()
        {
            // make the listview invisible initially
            double width = Application.Current.MainPage.Width;
            double height = Application.Current.MainPage.Height;
            // The panels start one page width off screen on opposite sides, for example 360 and
            // -360 on a page 360 wide, and slide to 0 together over 500 ms.
            viewListExpanded.TranslationX = width;
            viewDetailsExpanded.TranslationX = -width;

            // Animation for entering view
            await Task.WhenAll
                   (

                       viewListExpanded.TranslateTo(0, 0, 500, easing: Easing.SinInOut),
                       viewDetailsExpanded.TranslateTo(0, 0, 500, easing: Easing.SinInOut)
                   );

        }


        /// <summary>
        /// Called by the page animation framework before the page is removed.
        /// </summary>
        public async Task ExitAnimation()
        {
         
            // Disabling this view during the fade stops repeated taps from starting a second
            // navigation while the page is leaving.
            viewPreventMulitiClick.IsEnabled = false;

            // Exiting Animations
            await Task.WhenAll
                  (
                      LayoutMain.FadeTo(0, 500, Easing.SinIn)
                      );
        }

        /// <summary>
        /// This method is used to handle the expanded and collapsed event, when one of the Expander is expanded or collpased.
        /// </summary>
        /// <param name="sender"> The control on which modification has occured, whose value has changed.</param>
        /// <param name="e"> The ExpandedChnagedEventArgs instance containing the event data.</param>
        private void OrderheaderExpander(object sender, ExpandedChangedEventArgs e)
        {
            if (e.IsExpanded == true)
            {
                // Expanding the header collapses the items panel; that collapse raises
                // OrderItemExpander, which sets Expander1.IsExpanded to true again, so the pair
                // stays mutually exclusive without looping further.
                Expander2.IsExpanded = false;
                // The height is capped at 70 while this panel is open; HeightRequest -1 in the
                // collapsed branch returns the size to the layout.
                Expander1.HeightRequest = 70;

            }
            else if (e.IsExpanded == false)
            {
                Expander2.IsExpanded = true;
                Expander1.HeightRequest = -1;

            }
        }

        /// <summary>
        /// This method is used to handle the expanded and collapsed event, when one of the Expander is expanded or collpased.
        /// </summary>
        /// <param name="sender"> The control on which modification has occured, whose value has changed.</param>
        /// <param name="e"> The ExpandedChnagedEventArgs instance containing the event data.</param>
        private void OrderItemExpander(object sender, ExpandedChangedEventArgs e)
        {
            if (e.IsExpanded == true)
            {
                // Mirrors OrderheaderExpander: only one of the two panels is expanded at any time,
                // and collapsing one opens the other.
                Expander1.IsExpanded = false;
                Expander2.HeightRequest = 70;
            }
            else if (e.IsExpanded == false)
            {
                Expander1.IsExpanded = true;
                Expander2.HeightRequest = -1;
            }
        }

    }
}
