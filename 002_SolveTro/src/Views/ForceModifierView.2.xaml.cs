/*
 * Code-behind for a page that lists force-modifier items and passes every user action to the view
 * model set as its BindingContext. The constructor loads the XAML and gives the list listLevel a
 * row template. CreateForceModifierItem builds a row in code: its tap, minus and plus commands are
 * looked up on the page's view model and receive the row's item. Back presses go to the same view
 * model, and GetFontSmall supplies the small font size for the row labels.
 */
using FormsControls.Base;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SolveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ForceModifierView : ContentPage, IAnimationPage
	{
		/// <summary>
		/// Created once per page. The animation hooks below are empty, so the page runs nothing of
		/// its own around transitions.
		/// </summary>
		public IPageAnimation PageAnimation { get; } = new EmptyPageAnimation();

		public ForceModifierView()
		{
			// Must run first because it creates the named XAML elements; listLevel is null before
			// this call.
			InitializeComponent ();
			// Each list row is produced by the LoadDataTemplate method of a ModifierLevelTemplate
			// that keeps a reference to this page.
			listLevel.ItemTemplate = new DataTemplate(new ModifierLevelTemplate { root = this }.LoadDataTemplate);
		}

		public void OnAnimationStarted(bool isPopAnimation)
		{
		}

		public void OnAnimationFinished(bool isPopAnimation)
		{
		}

		/// <summary>
		/// Returning true consumes the press, so the platform does not pop the page, and the view
		/// model's Back decides where to go. If the BindingContext is some other type, the press is
		/// still consumed and nothing happens.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			(BindingContext as ViewModels.ForceModifierViewModel)?.Back(null);
			return true;
		}

		/// <summary>
		/// Column 0 holds the check box, column 1 the name (which takes the leftover width), column
		/// 2 a 70-unit quantity stepper and column 3 a 60-unit price. Every binding without a
		/// source resolves against the row's item.
		/// </summary>
		private Grid CreateForceModifierItem()
		{
			var itemGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				ColumnSpacing = 0
			};

			var itemTap = new TapGestureRecognizer();
			// The row's BindingContext is the item, so source: this makes the command come from
			// the page's BindingContext, and the "." parameter passes the item itself.
			itemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnClickItemModifierCommand", source: this));
			itemTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			itemGrid.GestureRecognizers.Add(itemTap);

			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });
			itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60) });

			var checkBox = new SfCheckBox
			{
				CheckedColor = Color.FromHex("#22B573"),
				CornerRadius = 30,
				UncheckedColor = Color.FromHex("#8E8E8E"),
				TickColor = Color.White,
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(checkBox, 0);
			checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(".VisibleQuantityForceModifier"));
			itemGrid.Children.Add(checkBox);

			// Covers the check box so that a tap reaches the row.
			var checkBoxCover = new BoxView();
			Grid.SetColumn(checkBoxCover, 0);
			itemGrid.Children.Add(checkBoxCover);

			var nameLabel = new Label
			{
				Margin = new Thickness(10, 0, 5, 0),
				TextColor = Color.Black,
				FontSize = GetFontSmall(),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetColumn(nameLabel, 1);
			nameLabel.SetBinding(Label.TextProperty, new Binding(".ItemName"));
			itemGrid.Children.Add(nameLabel);

			var quantityFrame = new Frame
			{
				CornerRadius = 10f,
				HasShadow = false,
				Padding = new Thickness(0),
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.FromHex("#F2F2F2"),
				Margin = new Thickness(0, 3, 0, 3)
			};
			Grid.SetColumn(quantityFrame, 2);
			quantityFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleFrameMinusPlus"));
			// Keeps taps on the quantity area from selecting the row.
			quantityFrame.GestureRecognizers.Add(new TapGestureRecognizer());

			var quantityGrid = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				ColumnSpacing = 0
			};
			// Splits the 70-unit column into 24.5, 21 and 24.5 units, so the buttons' WidthRequest
			// of 150 is limited by their column.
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
			minusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.MinusQuantityForceModifierCommand", source: this));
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

			var quantityLabel = new Label
			{
				BackgroundColor = Color.Transparent,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				FontSize = GetFontSmall(),
				TextColor = Color.FromHex("#22B573"),
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center
			};
			Grid.SetColumn(quantityLabel, 1);
			// Shows grouping and up to three decimals, e.g. 1234.5 appears as "1,234.5" and 2 as
			// "2" under a culture that groups with commas.
			quantityLabel.SetBinding(Label.TextProperty, new Binding("QuantityForceModifier", stringFormat: "{0:#,##0.###}"));
			quantityGrid.Children.Add(quantityLabel);

			var plusButton = new SfButton
			{
				FontSize = 20,
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				WidthRequest = 150
			};
			Grid.SetColumn(plusButton, 2);
			plusButton.SetBinding(SfButton.CommandProperty, new Binding("BindingContext.PlusQuantityForceModifierCommand", source: this));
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
			itemGrid.Children.Add(quantityFrame);

			var priceLabel = new Label
			{
				Margin = new Thickness(5, 0, 5, 0),
				TextColor = Color.Black,
				FontSize = GetFontSmall(),
				HorizontalOptions = LayoutOptions.EndAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.End
			};
			Grid.SetColumn(priceLabel, 3);
			// Uses the current culture's currency, e.g. 3.5 becomes "$3.50" under en-US. The label
			// hides when the item's VisibleTotalAmount is false.
			priceLabel.SetBinding(Label.TextProperty, new Binding(".RegularPrice", stringFormat: "{0:C}"));
			priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisibleTotalAmount"));
			itemGrid.Children.Add(priceLabel);

			return itemGrid;
		}

		private double GetFontSmall()
		{
			// Prefers a page-level FontSmall and falls back to the application resources. Either
			// value must be a boxed double or the cast throws, and a missing application key also
			// throws.
			if (Resources != null && Resources.TryGetValue("FontSmall", out var pageValue))
				return (double)pageValue;
			return (double)Application.Current.Resources["FontSmall"];
		}
	}
}
