using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// Converts label layouts in inches to scaled pixels: WPF device-independent pixels, 96 to
	/// the inch. They are the same at every screen resolution, since WPF itself scales them to
	/// the screen.
	/// </summary>
	public static class WindowsResolutionHelper
	{
		private const float PIXELS_PER_INCH = 96f;

		public static float ToScaledPixelFromInches(this float inches, IResolution resolution)
		{
			return inches * PIXELS_PER_INCH;
		}

		public static DYMOPoint ToScaledPixelFromInches(DYMOPoint point, IResolution resolution)
		{
			return new DYMOPoint(point.X.ToScaledPixelFromInches(resolution), point.Y.ToScaledPixelFromInches(resolution));
		}

		public static DYMOSize ToScaledPixelFromInches(DYMOSize size, IResolution resolution)
		{
			return new DYMOSize(size.Width.ToScaledPixelFromInches(resolution), size.Height.ToScaledPixelFromInches(resolution));
		}

		public static DYMORect ToScaledPixelFromInches(DYMORect rect, IResolution resolution)
		{
			return new DYMORect(rect.X.ToScaledPixelFromInches(resolution), rect.Y.ToScaledPixelFromInches(resolution), ToScaledPixelFromInches(rect.Size, resolution));
		}

		public static System.Windows.Point ToPoint(DYMOPoint point)
		{
			return new System.Windows.Point(point.X, point.Y);
		}
	}
}
