/*
 * Declares ShowChevron, a boolean attached property that defaults to false and has no change
 * callback, so it only stores a per-element flag for other code or XAML to read.
 */
using System.Windows;

namespace DYMO.Application.Windows.AttachedProperties
{
    public static class MenuItemProperties
    {
        public static readonly DependencyProperty ShowChevronProperty =
            DependencyProperty.RegisterAttached("ShowChevron", typeof(bool), typeof(MenuItemProperties),
                new FrameworkPropertyMetadata(false));

        public static bool GetShowChevron(DependencyObject obj)
        {
            return (bool)obj.GetValue(ShowChevronProperty);
        }

        public static void SetShowChevron(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowChevronProperty, value);
        }
    }
}
