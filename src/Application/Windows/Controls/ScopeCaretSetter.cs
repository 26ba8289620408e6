using DYMO.Windows.DCDesktop.Controls.LabelEditing;
using System;
using System.Windows.Documents;

namespace DYMO.Application.Windows.Controls
{
	/// <summary>
	/// This class saves and restores Caret position depending on the scope (start / end)
	/// CaretPosition is a quite unstable property which often loses value
	/// </summary>
	public class ScopeCaretSetter : IDisposable
	{
		/// <summary>
		/// Save the caret as a distance from the document start at creation, and restore it on
		/// Dispose; use with a using block around edits.
		/// </summary>
		public ScopeCaretSetter(MapEditBox mapEditBox)
		{
			MapEditBox = mapEditBox;

			TextPointer pointer = MapEditBox.CaretPosition;
			// Offset to DocumentStart is zero or negative, hence Math.Abs when restoring.
			DistanceFromBeginning = pointer.GetOffsetToPosition(pointer.DocumentStart);
		}

		private MapEditBox MapEditBox { get; set; }

		private int DistanceFromBeginning { get; set; }

		public void Dispose()
		{
			try
			{
				// If the text shrank the offset may no longer exist; it retries one position
				// earlier, then falls back to the document start.
				MapEditBox.CaretPosition = MapEditBox.CaretPosition.DocumentStart.GetPositionAtOffset(Math.Abs(DistanceFromBeginning));
			}
			catch (ArgumentNullException)
			{
				try
				{
					MapEditBox.CaretPosition = MapEditBox.CaretPosition.DocumentStart.GetPositionAtOffset(Math.Abs(DistanceFromBeginning) - 1);
				}
				catch (ArgumentNullException)
				{
					MapEditBox.CaretPosition = MapEditBox.Document.ContentStart;
				}
			}
		}
	}
}
