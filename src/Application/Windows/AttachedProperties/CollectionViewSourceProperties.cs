/*
 * Filters the items of a CollectionViewSource by a prefix match on one string property of each
 * item, with both values set from XAML as attached properties. FilterProperty names the item
 * property to read and BindableFilter holds the prefix. Changing BindableFilter on a
 * CollectionViewSource hooks its Filter event. Cvs_Filter then reads both values back from the
 * sender for each item it is asked about.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

namespace DYMO.Application.Windows.AttachedProperties
{
    public class CollectionViewSourceProperties
    {

        /// <summary>
        /// Registered with a change callback, so setting or binding this value is what hooks
        /// filtering; FilterProperty has no callback and is only read during filtering.
        /// </summary>
        public static readonly DependencyProperty BindableFilterProperty =
            DependencyProperty.RegisterAttached("BindableFilter", typeof(string), typeof(CollectionViewSourceProperties), new FrameworkPropertyMetadata(null, OnBindableFilterChanged));

        public static readonly DependencyProperty FilterPropertyProperty =
            DependencyProperty.RegisterAttached("FilterProperty", typeof(string), typeof(CollectionViewSourceProperties), new PropertyMetadata(null));

        public static string GetBindableFilter(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableFilterProperty);
        }

        public static void SetBindableFilter(DependencyObject obj, string value)
        {
            obj.SetValue(BindableFilterProperty, value);
        }

        private static void OnBindableFilterChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            CollectionViewSource cvs = obj as CollectionViewSource;
            if (cvs != null)
            {
                cvs.Filter += Cvs_Filter;

            }
        }

        private static void Cvs_Filter(object sender, FilterEventArgs e)
        {
            // An item is rejected by default. It passes only if FilterProperty is set, names a
            // public property of the item, and that property holds a non-empty string.
            e.Accepted = false;

            string filterPropertyValue = GetFilterProperty(sender as DependencyObject);
            if (!string.IsNullOrEmpty(filterPropertyValue))
            {
                PropertyInfo filterPropertyInfo = e.Item.GetType().GetProperty(filterPropertyValue);

                if (filterPropertyInfo != null)
                {
                    string value = filterPropertyInfo.GetValue(e.Item) as string;
                    if (!string.IsNullOrEmpty(value))
                    {
                        string bindableFilterValue = GetBindableFilter(sender as DependencyObject);
                        // A null prefix becomes empty, which every string starts with. Example:
                        // with FilterProperty "Name" and prefix "jo", an item whose Name is "John"
                        // passes, while "Bob" or a non-string value fails.
                        e.Accepted = value.StartsWith(bindableFilterValue ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
                    }
                }
            }
        }

        public static string GetFilterProperty(DependencyObject obj)
        {
            return (string)obj.GetValue(FilterPropertyProperty);
        }

        public static void SetFilterProperty(DependencyObject obj, string value)
        {
            obj.SetValue(FilterPropertyProperty, value);
        }
    }
}
