/*
 * Holds a colored marker that Ruler draws as a line at the screen coordinate in Location.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
	public class Chip
	{
		public Orientation Orientation
		{
			get;
			set;
		}

		public double Location
		{
			get;
			set;
		}

		public Color Color
		{
			get;
			set;
		}
	}
}
