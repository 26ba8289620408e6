/*
 * Carries a rectangle and a source element along with the SelectItems routed event; the
 * constructor ties the arguments to that event, so raising them needs no separate event reference.
 */
using System.Windows;

namespace DYMO.Application.Windows.AttachedProperties
{
    public class SelectItemsEventArgs : RoutedEventArgs
    {
        public Rect SelectionRect { get; private set; }
        public UIElement RectSource { get; private set; }

        public SelectItemsEventArgs(Rect selectionRect, UIElement rectSource)
            : base(SelectionEvents.SelectItemsEvent)
        {
            SelectionRect = selectionRect;
            RectSource = rectSource;
        }
    }
}
