using System.Windows;
using System.Windows.Media;

namespace DYMO.CrossPlatform.Common.Windows
{
	/// <summary>
	/// Searches of the WPF visual tree.
	/// </summary>
	public static class VisualTreeHelpers
	{
		/// <summary>
		/// The nearest ancestor of child that is a T, child itself not included; null when there
		/// is none.
		/// </summary>
		public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
		{
			DependencyObject parent = child == null ? null : VisualTreeHelper.GetParent(child);
			while (parent != null && !(parent is T))
			{
				parent = VisualTreeHelper.GetParent(parent);
			}
			return parent as T;
		}
	}
}
