/*
 * Builds in code the list row for one modifier level. The row is a white card with a header, a
 * thin spacer row and a nested list of that level's modifier items. The header shows the level
 * description, coloured notice badges for the required and maximum quantities, and a finish
 * checkbox. Every displayed value and visibility flag is bound to the row's binding context. Cells
 * of the nested list come from the owning page through the root field.
 */
using SolveTro.ControlUI;
using FormsControls.Base;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SolveTro.Views
{
	public partial class ForceModifierView : ContentPage, IAnimationPage
	{
		private sealed partial class ModifierLevelTemplate
		{
			/// <summary>
			/// Owning page, read each time a nested item cell is created, so it must be assigned
			/// before the list starts creating cells.
			/// </summary>
			internal ForceModifierView root;

			/// <summary>
			/// The resource is cast straight to double, so a missing key or a non-double value
			/// throws instead of falling back.
			/// </summary>
			private static double GetFontSize(string key)
			{
				return (double)Application.Current.Resources[key];
			}

			private static double GetNoticeFontSize()
			{
				// On iOS the notice badges use "FontMicro"; on every other platform they use
				// "FontNano".
				return GetFontSize(Device.RuntimePlatform == Device.iOS ? "FontMicro" : "FontNano");
			}

			internal object LoadDataTemplate()
			{
				var viewCell = new ViewCell();

				var grid = new Grid
				{
					Margin = new Thickness(2),
					Padding = new Thickness(5),
					BackgroundColor = Color.White,
					RowSpacing = 0
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// Row 1 holds no child, so this half-unit row only separates the header from the
				// nested list.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0.5) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var headerLayout = new StackLayout
				{
					Margin = new Thickness(10, 0, 10, 0),
					Orientation = StackOrientation.Horizontal,
					Spacing = 0
				};
				Grid.SetRow(headerLayout, 0);

				var levelLabel = new Label
				{
					TextColor = Color.Black,
					FontSize = GetFontSize("FontMedium"),
					FontAttributes = FontAttributes.Bold,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					Padding = new Thickness(0, 5, 0, 5)
				};
				levelLabel.SetBinding(Label.TextProperty, "LevelDescription");
				headerLayout.Children.Add(levelLabel);

				var noticeLayout = new StackLayout { Orientation = StackOrientation.Vertical };
				// When this flag is false, both badges stay hidden, whatever their own visibility
				// bindings say.
				noticeLayout.SetBinding(VisualElement.IsVisibleProperty, "VisibleLayoutRequired");

				var requiredButton = new SfButton
				{
					BackgroundColor = Color.FromHex("#E11A1A"),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = new Thickness(10),
					TextColor = Color.White,
					FontSize = GetNoticeFontSize()
				};
				// For example, a LevelMinQty of 2 shows the text "* Required 2".
				requiredButton.SetBinding(SfButton.TextProperty, new Binding("LevelMinQty", stringFormat: "* Required {0}"));
				requiredButton.SetBinding(VisualElement.IsVisibleProperty, "ShowRequiredNotice");
				noticeLayout.Children.Add(requiredButton);

				var maxButton = new SfButton
				{
					BackgroundColor = Color.FromHex("#C59201"),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = new Thickness(10),
					TextColor = Color.White,
					FontSize = GetNoticeFontSize()
				};
				maxButton.SetBinding(SfButton.TextProperty, new Binding("LevelMaxQty", stringFormat: "Choose up to {0}"));
				maxButton.SetBinding(VisualElement.IsVisibleProperty, "ShowMaxModifierNotice");
				noticeLayout.Children.Add(maxButton);

				headerLayout.Children.Add(noticeLayout);

				var finishGrid = new Grid { HeightRequest = 35 };
				finishGrid.SetBinding(VisualElement.IsVisibleProperty, "VisibleLayoutFinish");
				finishGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				// IsChecked is fixed to true and not bound, so only the finishGrid visibility
				// binding decides whether the tick appears.
				var finishCheckBox = new SfCheckBox
				{
					IsChecked = true,
					CheckedColor = Color.FromHex("#22B573"),
					CornerRadius = 30,
					UncheckedColor = Color.FromHex("#8E8E8E"),
					TickColor = Color.White,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End,
					Margin = new Thickness(0, 0, -7, 0)
				};
				Grid.SetColumn(finishCheckBox, 0);
				finishGrid.Children.Add(finishCheckBox);

				// Added after the checkbox in the same cell, so it is drawn above it and covers
				// it.
				var overlay = new BoxView();
				Grid.SetColumn(overlay, 0);
				finishGrid.Children.Add(overlay);

				headerLayout.Children.Add(finishGrid);
				grid.Children.Add(headerLayout);

				var listViewModifier = new SfListView
				{
					StyleId = "ListViewModifier",
					VerticalOptions = LayoutOptions.Fill,
					BackgroundColor = Color.Transparent,
					IsScrollingEnabled = true,
					Margin = new Thickness(5),
					ItemSize = 40
				};
				Grid.SetRow(listViewModifier, 2);
				// Both the items and the height come from the row's own context, so each level
				// sizes its nested list separately.
				listViewModifier.SetBinding(SfListView.ItemsSourceProperty, ".ListItemModifier");
				listViewModifier.SetBinding(VisualElement.HeightRequestProperty, ".HeightListModifier");

				// Each nested cell wraps a new view from root.CreateForceModifierItem. A null root
				// at that moment would throw.
				listViewModifier.ItemTemplate = new DataTemplate(() => new ViewCell { View = root.CreateForceModifierItem() });
				grid.Children.Add(listViewModifier);

				viewCell.View = grid;
				return viewCell;
			}
		}
	}
}
