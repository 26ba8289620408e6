using System;
using System.Drawing;

namespace DYMO.LabelAPI.Windows
{
	/// <summary>
	/// Reads the resolution of the screen.
	/// </summary>
	public class WindowsScreenResolutionFactory
	{
		/// <summary>
		/// The horizontal dots per inch of the screen: 96 at 100 % scaling, 144 at 150 %.
		/// </summary>
		public float GetDPI()
		{
			using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
			{
				return screen.DpiX;
			}
		}
	}
}
