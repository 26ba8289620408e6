/*
 * Extends the WPF DataGrid with three bindable features for grids fed by a DataView. The first is
 * a text filter written into the view's RowFilter. The second is a flag that selects all rows. The
 * third is a SelectedIndices list that gives the positions of the selected rows in the underlying
 * table. Selection flows one way, from the grid's SelectedItems into SelectedIndices, through the
 * handler added in the constructor. SelectAllRows is applied when the flag changes and again each
 * time ItemsSource is replaced, so a new source keeps the select-all state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using DYMO.CrossPlatform.Common;
using System;

namespace DYMO.Application.Windows.Controls
{
    public class DYMODataGrid : DataGrid
    {
        /// <summary>
        /// The control writes a fresh list here on every selection change. Setting it from outside
        /// has no callback, so it does not change the selection.
        /// </summary>
        public static readonly DependencyProperty SelectedIndicesProperty =
DependencyProperty.Register("SelectedIndices", typeof(IEnumerable<int>), typeof(DYMODataGrid), new FrameworkPropertyMetadata(null));

        public IEnumerable<int> SelectedIndices
        {
            get { return (IEnumerable<int>)GetValue(SelectedIndicesProperty); }
            set { SetValue(SelectedIndicesProperty, value); }
        }

        public static readonly DependencyProperty FilterTextProperty =
DependencyProperty.Register(
    nameof(FilterText),
    typeof(string),
    typeof(DYMODataGrid),
    new FrameworkPropertyMetadata(null, OnFilterTextChanged));

        public string FilterText
        {
            get { return (string)GetValue(FilterTextProperty); }
            set { SetValue(FilterTextProperty, value); }
        }

        /// <summary>
        /// The filter applies only when ItemsSource is a DataView; other sources ignore FilterText.
        /// It is rebuilt only when FilterText changes, not when ItemsSource changes. Each column is
        /// compared as text, so numeric and date columns match too. Example: columns Name and Size
        /// with text "a'b" give "Convert([Name], 'System.String') like '*a''b*' OR
        /// Convert([Size], 'System.String') like '*a''b*'". Null or empty text clears the filter.
        /// </summary>
        private static void OnFilterTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DYMODataGrid dataGrid = obj as DYMODataGrid;
            DataView dataView = dataGrid.ItemsSource as DataView;
            if (dataView != null)
            {
                if (!string.IsNullOrEmpty(dataGrid.FilterText))
                {
                    StringBuilder builder = new StringBuilder();
                    string filterValue = EscapeLikeValue(dataGrid.FilterText);

                    foreach (DataColumn column in dataView.Table.Columns)
                    {
                        // Inside brackets in a DataColumn expression, a backslash and a closing
                        // bracket must be escaped with a backslash, so a column named a]b becomes
                        // [a\]b].
                        string columnName = column.ColumnName.Replace("\\", "\\\\").Replace("]", "\\]");
                        builder.Append(string.Format("Convert([{0}], 'System.String') like '*{1}*'", columnName, filterValue));
                        builder.Append(" OR ");
                    }

                    // Drops the trailing " OR " left after the last column.
                    builder.Remove(builder.Length - 4, 4);

                    try
                    {
                        // An expression the DataView cannot parse or evaluate is logged rather
                        // than thrown, so a change of FilterText never raises from here.
                        dataView.RowFilter = builder.ToString();
                    }
                    catch (EvaluateException ex)
                    {
                        DYMOLog.Error(ex);
                    }
                    catch (SyntaxErrorException ex)
                    {
                        DYMOLog.Error(ex);
                    }
                }
                else
                    dataView.RowFilter = null;
            }
        }

        /// <summary>
        /// Makes user text literal inside a LIKE pattern. Wildcards and brackets are wrapped in
        /// brackets, and a single quote is doubled so it stays inside the quoted literal. Example:
        /// 50%* becomes 50[%][*].
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    escaped.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    escaped.Append("''");
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        public static readonly DependencyProperty SelectAllRowsProperty =
DependencyProperty.Register(
    nameof(SelectAllRows),
    typeof(bool),
    typeof(DYMODataGrid),
    new FrameworkPropertyMetadata(false, OnSelectAllRowsChanged));

        public bool SelectAllRows
        {
            get { return (bool)GetValue(SelectAllRowsProperty); }
            set { SetValue(SelectAllRowsProperty, value); }
        }

        private static void OnSelectAllRowsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DYMODataGrid dataGrid = obj as DYMODataGrid;
            // Setting the flag to false clears the selection. So does setting it to true in any
            // mode other than Extended.
            if (dataGrid.SelectionMode == DataGridSelectionMode.Extended && dataGrid.SelectAllRows)
                dataGrid.SelectAll();
            else
                dataGrid.UnselectAll();
        }

        public DYMODataGrid():base()
        {
            SelectionChanged += DYMODataGrid_SelectionChanged;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Replacing ItemsSource does not raise the SelectAllRows callback, so select-all is
            // applied here to the new items.
            if (SelectionMode == DataGridSelectionMode.Extended && SelectAllRows) {
                foreach (var item in Items) {
                    SelectedItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Indices come from the underlying table, not the view, so sorting or filtering does not
        /// shift them. A view showing table rows 2 and 5, both selected, yields [2, 5]. Items that
        /// are not DataRowView are skipped.
        /// </summary>
        private void DYMODataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<int> indexList = new List<int>();
            DataView dataView = this.ItemsSource as DataView;
            foreach (var item in SelectedItems) {
                if (item is DataRowView) {
                    DataRow dataRow = (item as DataRowView).Row;
                    indexList.Add(dataView.Table.Rows.IndexOf(dataRow));
                }
            }
            this.SetValue(SelectedIndicesProperty, indexList);
        }

    }
}
