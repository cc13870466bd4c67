// Stand-in for Syncfusion.XForms.TabView: a row of tab titles (tap one to select it) above the selected tab's content.
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public enum SelectionIndicatorPosition
    {
        Bottom
    }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }
        public SelectionIndicatorPosition Position { get; set; }
        public int AnimationDuration { get; set; }
        public double StrokeThickness { get; set; }
    }

    public class SfTabItem : BindableObject
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem), null);

        /// <summary>
        /// Only Content is bindable: setting Title or the font and colour values raises no
        /// PropertyChanged, so no Refresh runs for them, and the font and colour values are never
        /// shown.
        /// </summary>
        public string Title { get; set; }
        public double TitleFontSize { get; set; }
        public Color TitleFontColor { get; set; }
        public Color SelectionColor { get; set; }
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    public class SfTabView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTabView)b).Refresh());

        public SfTabView()
        {
            Items.CollectionChanged += (s, e) =>
            {
                foreach (var item in Items)
                {
                    item.PropertyChanged -= OnItemChanged;
                    item.PropertyChanged += OnItemChanged;
                }
                Refresh();
            };
        }

        public TabItemCollection Items { get; } = new TabItemCollection();
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        /// <summary>
        /// Both are kept but never read, so headers are not sized to VisibleHeaderCount and no
        /// selection indicator is drawn, as SfTabView does.
        /// </summary>
        public int VisibleHeaderCount { get; set; }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get; set; }

        private void OnItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            Children.Clear();
            var headers = new StackLayout { Orientation = StackOrientation.Horizontal };
            foreach (var item in Items.ToList())
            {
                var header = new Label { Text = item.Title };
                header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => SelectedIndex = Items.IndexOf(item)) });
                headers.Children.Add(header);
            }
            Children.Add(headers);
            if (SelectedIndex >= 0 && SelectedIndex < Items.Count && Items[SelectedIndex].Content != null)
            {
                Children.Add(Items[SelectedIndex].Content);
            }
        }
    }
}
