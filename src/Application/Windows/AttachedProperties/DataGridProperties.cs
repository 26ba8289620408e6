/*
 * Lets a CheckBox act as a select-all toggle for the DataGrid that contains it in the visual tree.
 * Setting SelectAllOnCheck to true hooks the box's Checked and Unchecked events and then checks
 * the box. Checking selects every row of the nearest parent DataGrid and unchecking clears that
 * grid's selection. Setting the property back to false unhooks both handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.Windows;

namespace DYMO.Application.Windows.AttachedProperties
{
    public static class DataGridProperties
    {
        public static readonly DependencyProperty SelectAllOnCheckProperty =
            DependencyProperty.RegisterAttached("SelectAllOnCheck", typeof(bool), typeof(DataGridProperties), new FrameworkPropertyMetadata(false, OnSelectAllOnCheckChanged));

        public static bool GetSelectAllOnCheck(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectAllOnCheckProperty);
        }

        public static void SetSelectAllOnCheck(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectAllOnCheckProperty, value);
        }

        private static void OnSelectAllOnCheckChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var checkBox = obj as CheckBox;

            // Attaching to anything other than a CheckBox throws instead of being ignored.
            if (checkBox == null)
                throw new ArgumentException("SelectAllOnCheck can only be attached to a CheckBox");

            if ((bool)args.NewValue)
            {
                checkBox.Checked += CheckBox_Checked;
                checkBox.Unchecked += CheckBox_Unchecked;
                // The box is checked after the handlers are hooked, so if it was unchecked the
                // Checked handler fires and selects all rows at once.
                checkBox.IsChecked = true;
            }
            else
            {
                checkBox.Checked -= CheckBox_Checked;
                checkBox.Unchecked -= CheckBox_Unchecked;
            }
        }

        private static void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var grid = VisualTreeHelpers.FindVisualParent<DataGrid>(sender as DependencyObject);
            if (grid != null)
                grid.SelectedItems.Clear();
        }

        private static void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var grid = VisualTreeHelpers.FindVisualParent<DataGrid>(sender as DependencyObject);
            if (grid != null)
                grid.SelectAll();
        }
    }
}
