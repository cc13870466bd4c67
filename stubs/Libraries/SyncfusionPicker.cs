// Stand-in for Syncfusion.SfPicker.XForms.SfPicker: a picker dialog, shown while IsOpen, with one Forms Picker per column and OK / Cancel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public class SelectionChangedEventArgs : EventArgs
    {
        public object OldValue { get; internal set; }
        public object NewValue { get; internal set; }
    }

    public class SfPicker : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfPicker), null, propertyChanged: (b, o, n) => ((SfPicker)b).OnItemsSourceChanged(o, n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfPicker), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfPicker)b).ApplySelection(o, n, false));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(object), typeof(SfPicker), null, propertyChanged: (b, o, n) => ((SfPicker)b).ApplySelection(null, n, true));
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false, propertyChanged: (b, o, n) => ((SfPicker)b).OnIsOpenChanged((bool)n));

        private readonly List<Picker> columnPickers = new List<Picker>();
        private bool updating;

        public SfPicker()
        {
            IsVisible = false;
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<SelectionChangedEventArgs> OkButtonClicked;

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object SelectedIndex { get => GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        /// <summary>
        /// These are plain properties, not BindableProperty ones as in SfPicker, so a XAML Binding
        /// cannot target them; a change shows only at the next Build, which runs when ItemsSource,
        /// its collection or IsOpen changes.
        /// </summary>
        public object ColumnHeaderText { get; set; }
        public string HeaderText { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public bool ShowColumnHeader { get; set; }

        private bool IsMultiColumn => ItemsSource is IEnumerable items && !(ItemsSource is string) && items.Cast<object>().Any() && items.Cast<object>().All(c => c is IList);

        private List<IList> Columns => IsMultiColumn ? ((IEnumerable)ItemsSource).Cast<IList>().ToList() : ItemsSource is IList list ? new List<IList> { list } : new List<IList>();

        private void OnItemsSourceChanged(object oldSource, object newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnColumnsChanged;
            }
            if (newSource is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnColumnsChanged;
            }
            Build();
        }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e) => Build();

        private void OnIsOpenChanged(bool isOpen)
        {
            Build();
            IsVisible = isOpen;
        }

        private void Build()
        {
            Children.Clear();
            columnPickers.Clear();
            Children.Add(new Label { Text = HeaderText, IsVisible = ShowHeader });
            var headers = (ColumnHeaderText as IEnumerable)?.Cast<object>().ToList();
            var columns = Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                // Each column is a Forms Picker, which opens its own selection dialog when tapped,
                // in place of the scrolling wheel columns that SfPicker draws.
                var picker = new Picker { ItemsSource = columns[i], Title = ShowColumnHeader && headers != null && i < headers.Count ? headers[i]?.ToString() : null };
                picker.SelectedIndexChanged += OnColumnSelected;
                columnPickers.Add(picker);
                Children.Add(picker);
            }
            ApplySelection(SelectedItem, SelectedItem, false);
            var ok = new Button { Text = "OK", IsVisible = ShowFooter };
            ok.Clicked += (s, e) =>
            {
                OkButtonClicked?.Invoke(this, new SfPicker.SelectionChangedEventArgs { OldValue = SelectedItem, NewValue = SelectedItem });
                IsOpen = false;
            };
            var cancel = new Button { Text = "Cancel", IsVisible = ShowFooter };
            cancel.Clicked += (s, e) => IsOpen = false;
            Children.Add(ok);
            Children.Add(cancel);
        }

        private void ApplySelection(object old, object value, bool isIndex)
        {
            if (updating)
            {
                return;
            }
            updating = true;
            var values = IsMultiColumn ? (value as IEnumerable)?.Cast<object>().ToList() : new List<object> { value };
            for (int i = 0; i < columnPickers.Count && values != null && i < values.Count; i++)
            {
                columnPickers[i].SelectedIndex = isIndex ? Convert.ToInt32(values[i]) : columnPickers[i].ItemsSource.IndexOf(values[i]);
            }
            updating = false;
            if (isIndex && columnPickers.Count > 0)
            {
                OnColumnSelected(this, EventArgs.Empty);
            }
            else if (old != value)
            {
                SelectionChanged?.Invoke(this, new SfPicker.SelectionChangedEventArgs { OldValue = old, NewValue = value });
            }
        }

        private void OnColumnSelected(object sender, EventArgs e)
        {
            if (updating || (sender as Picker)?.SelectedIndex < 0)
            {
                return;
            }
            var old = SelectedItem;
            var selection = IsMultiColumn ? new ObservableCollection<object>(columnPickers.Select(p => p.SelectedItem)) : columnPickers.FirstOrDefault()?.SelectedItem;
            updating = true;
            SelectedItem = selection;
            updating = false;
            SelectionChanged?.Invoke(this, new SfPicker.SelectionChangedEventArgs { OldValue = old, NewValue = selection });
        }

        public class SelectionChangedEventArgs : global::Syncfusion.SfPicker.XForms.SelectionChangedEventArgs
        {
        }
    }
}
