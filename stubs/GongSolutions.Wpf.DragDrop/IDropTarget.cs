// Replacement of gong-wpf-dragdrop's IDropTarget and IDropInfo (package not served here): own code
// holding only what the drop targets of this program use.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
	/// <summary>
	/// Handles the drag events of the elements it is the DropHandler of.
	/// </summary>
	public interface IDropTarget
	{
		void DragEnter(IDropInfo dropInfo);

		void DragOver(IDropInfo dropInfo);

		void DragLeave(IDropInfo dropInfo);

		void Drop(IDropInfo dropInfo);
	}

	/// <summary>
	/// One drag event as a drop handler sees it.
	/// </summary>
	public interface IDropInfo
	{
		/// <summary>
		/// The dragged item when a DragDrop.IsDragSource element started the drag; otherwise the
		/// System.Windows.IDataObject (a DataObject) that the dragging code passed to DoDragDrop.
		/// </summary>
		object Data { get; }

		/// <summary>
		/// The pointer position relative to VisualTarget.
		/// </summary>
		Point DropPosition { get; }

		/// <summary>
		/// The effect to show and report; None unless the handler sets it.
		/// </summary>
		DragDropEffects Effects { get; set; }

		/// <summary>
		/// Set to leave the event unhandled, so the element's own drag handling still runs.
		/// </summary>
		bool NotHandled { get; set; }

		/// <summary>
		/// The drop target element.
		/// </summary>
		UIElement VisualTarget { get; }
	}

	internal sealed class DropInfo : IDropInfo
	{
		public DropInfo(object data, Point dropPosition, UIElement visualTarget)
		{
			Data = data;
			DropPosition = dropPosition;
			VisualTarget = visualTarget;
		}

		public object Data { get; private set; }

		public Point DropPosition { get; private set; }

		public DragDropEffects Effects { get; set; }

		public bool NotHandled { get; set; }

		public UIElement VisualTarget { get; private set; }
	}
}
