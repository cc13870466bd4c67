// Stand-in for Syncfusion.SfDataGrid.XForms (Syncfusion.SfDataGrid.XForms): a header row of column titles, then one row per item with its columns' cells.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer
    {
        Star
    }

    public enum SelectionMode
    {
        SingleDeselect
    }

    public enum VerticalOverScrollMode
    {
        None
    }

    public enum ScrollingMode
    {
        PixelLine
    }

    public enum GridLinesVisibility
    {
        Horizontal,
        Both
    }

    public enum RowType
    {
    }

    public class DataGridColumn
    {
    }

    public class GridColumn
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public string Format { get; set; }
        public string HeaderFont { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public TextAlignment HeaderTextAlignment { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
        public double HeaderCellTextSize { get; set; }
        public double CellTextSize { get; set; }
        public double Width { get; set; }
        public double MinimumWidth { get; set; }
        public bool AllowSorting { get; set; }
    }

    public class GridTemplateColumn : GridColumn
    {
        public DataTemplate CellTemplate { get; set; }
    }

    public class DataGridStyle
    {
        public virtual Color GetBorderColor() => Color.LightGray;
        public virtual Color GetDataGridBackgroundColor() => Color.White;
        public virtual Color GetHeaderBackgroundColor() => Color.LightGray;
        public virtual Color GetHeaderBorderColor() => Color.LightGray;
        public virtual Color GetHeaderForegroundColor() => Color.Black;
        public virtual Color GetIndentBackgroundColor(RowType rowType) => Color.White;
        public virtual Color GetRecordBackgroundColor() => Color.White;
        public virtual Color GetRecordForegroundColor() => Color.Black;
        public virtual GridLinesVisibility GetGridLinesVisibility() => GridLinesVisibility.Horizontal;
    }

    public class SfDataGrid : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(object), typeof(SfDataGrid), null, propertyChanged: (b, o, n) => ((SfDataGrid)b).OnItemsSourceChanged(o, n));

        public SfDataGrid()
        {
            Spacing = 0;
            Columns.CollectionChanged += (s, e) => Refresh();
        }

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public ObservableCollection<GridColumn> Columns { get; } = new ObservableCollection<GridColumn>();
        /// <summary>
        /// SortComparers, GroupColumnDescriptions, GridStyle and AllowSorting are read nowhere in
        /// this stub, so rows stay in source order, ungrouped and unstyled, unlike Syncfusion.
        /// </summary>
        public ObservableCollection<object> SortComparers { get; } = new ObservableCollection<object>();
        public ObservableCollection<object> GroupColumnDescriptions { get; } = new ObservableCollection<object>();
        public DataGridStyle GridStyle { get; set; }
        public bool AllowSorting { get; set; }
        /// <summary>
        /// AutoGenerateColumns is stored only, so with no Columns added the rows have no cells,
        /// whereas Syncfusion builds columns from the item's properties when it is true.
        /// </summary>
        public bool AutoGenerateColumns { get; set; }
        public ColumnSizer ColumnSizer { get; set; }
        public double HeaderRowHeight { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public VerticalOverScrollMode VerticalOverScrollMode { get; set; }
        public ScrollingMode ScrollingMode { get; set; }

        private void OnItemsSourceChanged(object oldSource, object newSource)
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

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        private void Refresh()
        {
            Children.Clear();
            Children.Add(CreateRow(null));
            if (ItemsSource is IEnumerable items)
            {
                foreach (var item in items)
                {
                    Children.Add(CreateRow(item));
                }
            }
        }

        private Grid CreateRow(object item)
        {
            var row = new Grid { ColumnSpacing = 0 };
            if (item != null)
            {
                row.BindingContext = item;
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                // Every column gets an equal star share and Width and MinimumWidth are ignored,
                // unlike Syncfusion, which sizes a column by its Width when set.
                row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                View cell;
                if (item == null)
                {
                    cell = new Label { Text = column.HeaderText ?? column.MappingName };
                }
                else if (column is GridTemplateColumn templateColumn && templateColumn.CellTemplate != null)
                {
                    cell = (View)templateColumn.CellTemplate.CreateContent();
                }
                else
                {
                    var value = column.MappingName == null ? null : item.GetType().GetProperty(column.MappingName)?.GetValue(item);
                    cell = new Label { Text = value is IFormattable formattable ? formattable.ToString(column.Format, null) : value?.ToString() };
                }
                Grid.SetColumn(cell, i);
                row.Children.Add(cell);
            }
            return row;
        }
    }
}
