using System.Windows;
using System.Windows.Controls;
using DYMO.Controls.Windows.WeakReferences;

namespace DYMO.Application.Windows.WeakReferences.ControlManagers
{
	/// <summary>
	/// Provides weak event handling for expander expanded event
	/// </summary>
	public sealed class ExpanderExpandedManager : WeakEventManagerBase<ExpanderExpandedManager, Expander>
	{
		#region WeakEventManager

		/// <summary>
		/// Start weak listening for expander expanded
		/// </summary>
		/// <param name="source"></param>
		protected override void StartListening(Expander source)
		{
			// A new delegate over the same method equals the one added earlier, so the later -=
			// removes it.
			source.Expanded += new RoutedEventHandler(DeliverEvent);
		}

		/// <summary>
		/// Stop weak listening for expander expanded
		/// </summary>
		/// <param name="source"></param>
		protected override void StopListening(Expander source)
		{
			// Must match the delegate added in StartListening so that the handler really is
			// removed.
			source.Expanded -= new RoutedEventHandler(DeliverEvent);
		}

		#endregion		
	}
}
