// Replacement of gong-wpf-dragdrop's DragDrop attached properties (package not served here): own code
// on WPF's drag and drop. A drag source (an ItemsControl) drags the item under the mouse; a drop
// target hands its drag events to its DropHandler.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop
{
	/// <summary>
	/// The IsDragSource, IsDropTarget and DropHandler attached properties.
	/// </summary>
	public static class DragDrop
	{
		// The format under which a drag source puts the dragged item, so a drop target can tell
		// it from data that other code (e.g. a RichTextBox) drags.
		private const string ItemFormat = "GongSolutions.Wpf.DragDrop.Item";

		private static UIElement _dragSource;
		private static Point _dragStart;
		private static object _dragItem;

		public static readonly DependencyProperty IsDragSourceProperty =
			DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

		public static readonly DependencyProperty IsDropTargetProperty =
			DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

		public static readonly DependencyProperty DropHandlerProperty =
			DependencyProperty.RegisterAttached("DropHandler", typeof(IDropTarget), typeof(DragDrop), new PropertyMetadata(null));

		public static bool GetIsDragSource(UIElement target)
		{
			return (bool)target.GetValue(IsDragSourceProperty);
		}

		/// <summary>
		/// Makes an ItemsControl start a drag of the item under the mouse once the mouse has moved
		/// past the system drag distance with the left button down.
		/// </summary>
		public static void SetIsDragSource(UIElement target, bool value)
		{
			target.SetValue(IsDragSourceProperty, value);
		}

		public static bool GetIsDropTarget(UIElement target)
		{
			return (bool)target.GetValue(IsDropTargetProperty);
		}

		/// <summary>
		/// Makes the element accept drops and hand its drag events to its DropHandler.
		/// </summary>
		public static void SetIsDropTarget(UIElement target, bool value)
		{
			target.SetValue(IsDropTargetProperty, value);
		}

		public static IDropTarget GetDropHandler(UIElement target)
		{
			return (IDropTarget)target.GetValue(DropHandlerProperty);
		}

		public static void SetDropHandler(UIElement target, IDropTarget value)
		{
			target.SetValue(DropHandlerProperty, value);
		}

		#region Drag source

		private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var source = (UIElement)d;
			if ((bool)e.NewValue)
			{
				source.PreviewMouseLeftButtonDown += OnSourceMouseLeftButtonDown;
				source.PreviewMouseMove += OnSourceMouseMove;
			}
			else
			{
				source.PreviewMouseLeftButtonDown -= OnSourceMouseLeftButtonDown;
				source.PreviewMouseMove -= OnSourceMouseMove;
			}
		}

		private static void OnSourceMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			_dragSource = (UIElement)sender;
			_dragStart = e.GetPosition(_dragSource);
			_dragItem = null;

			// The item whose container holds the element pressed; none on the control's background.
			var itemsControl = sender as ItemsControl;
			var element = e.OriginalSource as DependencyObject;
			if (itemsControl != null && element != null)
			{
				DependencyObject container = ItemsControl.ContainerFromElement(itemsControl, element);
				object item = container == null ? null : itemsControl.ItemContainerGenerator.ItemFromContainer(container);
				_dragItem = item == DependencyProperty.UnsetValue ? null : item;
			}
		}

		private static void OnSourceMouseMove(object sender, MouseEventArgs e)
		{
			if (sender != _dragSource || _dragItem == null)
			{
				return;
			}
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				_dragItem = null;
				return;
			}

			Vector moved = e.GetPosition(_dragSource) - _dragStart;
			if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
			{
				return;
			}

			// Cleared first: DoDragDrop runs the whole drag, and no button-up reaches us after it.
			object item = _dragItem;
			_dragItem = null;
			System.Windows.DragDrop.DoDragDrop(_dragSource, new DataObject(ItemFormat, item), DragDropEffects.Copy);
		}

		#endregion

		#region Drop target

		private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// The tunnelling (Preview) events reach the handler before the element's own drag
			// handling (e.g. a RichTextBox's), which runs only when the handler sets NotHandled.
			var target = (UIElement)d;
			if ((bool)e.NewValue)
			{
				target.AllowDrop = true;
				target.PreviewDragEnter += OnDragEnter;
				target.PreviewDragOver += OnDragOver;
				target.PreviewDragLeave += OnDragLeave;
				target.PreviewDrop += OnDrop;
			}
			else
			{
				target.PreviewDragEnter -= OnDragEnter;
				target.PreviewDragOver -= OnDragOver;
				target.PreviewDragLeave -= OnDragLeave;
				target.PreviewDrop -= OnDrop;
			}
		}

		private static void OnDragEnter(object sender, DragEventArgs e)
		{
			HandOn(sender, e, (handler, info) => handler.DragEnter(info));
		}

		private static void OnDragOver(object sender, DragEventArgs e)
		{
			HandOn(sender, e, (handler, info) => handler.DragOver(info));
		}

		private static void OnDragLeave(object sender, DragEventArgs e)
		{
			HandOn(sender, e, (handler, info) => handler.DragLeave(info));
		}

		private static void OnDrop(object sender, DragEventArgs e)
		{
			HandOn(sender, e, (handler, info) => handler.Drop(info));
		}

		/// <summary>
		/// Hands the event to the target's handler when the target is the innermost drop target
		/// under the pointer: an outer target, which sees the tunnelling event first, leaves it to
		/// the one inside it.
		/// </summary>
		private static void HandOn(object sender, DragEventArgs e, Action<IDropTarget, IDropInfo> call)
		{
			var target = (UIElement)sender;
			IDropTarget handler = GetDropHandler(target);
			if (handler == null || InnermostDropTarget(e.OriginalSource as DependencyObject) != target)
			{
				return;
			}

			object data = e.Data.GetDataPresent(ItemFormat) ? e.Data.GetData(ItemFormat) : e.Data;
			var info = new DropInfo(data, e.GetPosition(target), target);
			call(handler, info);

			e.Effects = info.Effects;
			e.Handled = !info.NotHandled;
		}

		private static UIElement InnermostDropTarget(DependencyObject element)
		{
			while (element != null)
			{
				var uiElement = element as UIElement;
				if (uiElement != null && GetIsDropTarget(uiElement))
				{
					return uiElement;
				}
				// Visual parents first; content elements and popup contents go on by their logical parent.
				DependencyObject parent = (element is Visual || element is Visual3D) ? VisualTreeHelper.GetParent(element) : null;
				element = parent ?? LogicalTreeHelper.GetParent(element);
			}
			return null;
		}

		#endregion
	}
}
