// Stand-in for Syncfusion.ListView.XForms (Syncfusion.SfListView.XForms): a list that lays out one tappable row per item of ItemsSource through ItemTemplate.
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        Height
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum TouchGesture
    {
        OnTap
    }

    public class LayoutBase
    {
    }

    public class GridLayout : LayoutBase
    {
    }

    public class SfListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(SfListView), null);
        public static readonly BindableProperty TapCommandParameterProperty = BindableProperty.Create(nameof(TapCommandParameter), typeof(object), typeof(SfListView), null);

        private DataTemplate itemTemplate;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public ICommand TapCommand { get => (ICommand)GetValue(TapCommandProperty); set => SetValue(TapCommandProperty, value); }
        public object TapCommandParameter { get => GetValue(TapCommandParameterProperty); set => SetValue(TapCommandParameterProperty, value); }
        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; Refresh(); } }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public TouchGesture SelectionGesture { get; set; }
        public AutoFitMode AutoFitMode { get; set; }
        /// <summary>
        /// LayoutManager, ItemSize, ItemSpacing and AllowSwiping are stored only: rows always stack
        /// in one column at their own height and cannot be swiped, unlike Syncfusion, which lays a
        /// GridLayout out in columns and sizes rows by ItemSize.
        /// </summary>
        public LayoutBase LayoutManager { get; set; }
        public Color SelectionBackgroundColor { get; set; }
        public double ItemSize { get; set; }
        public double ItemSpacing { get; set; }
        public bool IsStickyHeader { get; set; }
        public bool IsScrollingEnabled { get; set; }
        public bool AllowSwiping { get; set; }

        private void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnCollectionChanged;
            }
            if (newSource is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnCollectionChanged;
            }
            Refresh();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewStartingIndex >= 0 && e.NewStartingIndex <= Children.Count)
            {
                for (int i = 0; i < e.NewItems.Count; i++)
                {
                    Children.Insert(e.NewStartingIndex + i, CreateRow(e.NewItems[i]));
                }
                return;
            }
            Refresh();
        }

        private void Refresh()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
            {
                return;
            }
            foreach (var item in ItemsSource)
            {
                Children.Add(CreateRow(item));
            }
        }

        private View CreateRow(object item)
        {
            var content = ItemTemplate.CreateContent();
            var row = content as View ?? ((ViewCell)content).View;
            row.BindingContext = item;
            row.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => OnRowTapped(item)) });
            return row;
        }

        /// <summary>
        /// In Multiple mode a tap still just replaces SelectedItem, and nothing collects several
        /// items as Syncfusion's SelectedItems does.
        /// </summary>
        private void OnRowTapped(object item)
        {
            if (SelectionMode != SelectionMode.None)
            {
                SelectedItem = item;
            }
            if (TapCommand != null && TapCommand.CanExecute(TapCommandParameter))
            {
                TapCommand.Execute(TapCommandParameter);
            }
        }
    }
}
