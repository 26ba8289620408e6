/*
 * Describes one option of a selector: IsSelected is a dependency property, so it can be bound and
 * styled, while Description, Value, Content and SelectedContent are plain properties that raise no
 * change notification.
 */
using System.Windows;
using System.Windows.Markup;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Child elements written inside this item in XAML are assigned to Content.
    /// </summary>
    [ContentProperty("Content")]
    public class DYMOSelectorItem: DependencyObject
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(DYMOSelectorItem), new FrameworkPropertyMetadata(false));
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string Description
        {
            get;
            set;
        }

        public object Value
        {
            get;
            set;
        }

        public object Content
        {
            get;
            set;
        }

        public object SelectedContent
        {
            get;
            set;
        }
    }
}
