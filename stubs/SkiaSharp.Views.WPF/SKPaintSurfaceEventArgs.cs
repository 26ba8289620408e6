// Replacement of SkiaSharp.Views.Desktop's SKPaintSurfaceEventArgs (package not served here): own
// code holding what the Skia controls of this program read.
using System;

namespace SkiaSharp.Views.Desktop
{
	/// <summary>
	/// The surface to paint and its size and pixel format.
	/// </summary>
	public class SKPaintSurfaceEventArgs : EventArgs
	{
		public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
		{
			Surface = surface;
			Info = info;
		}

		public SKSurface Surface { get; private set; }

		public SKImageInfo Info { get; private set; }
	}
}
