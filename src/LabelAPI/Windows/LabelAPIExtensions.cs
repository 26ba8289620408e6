using System.Windows;
using System.Windows.Media;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Windows
{
	/// <summary>
	/// Turns label fonts, brushes and sizes into their WPF counterparts.
	/// </summary>
	public static class LabelAPIExtensions
	{
		/// <summary>
		/// An underline for an underlined font, none otherwise.
		/// </summary>
		public static TextDecorationCollection TextDecorations(this FontInfo font)
		{
			return font.IsUnderline ? System.Windows.TextDecorations.Underline : new TextDecorationCollection();
		}

		public static FontStyle FontStyle(this FontInfo font)
		{
			return font.IsItalic ? FontStyles.Italic : FontStyles.Normal;
		}

		public static FontWeight FontWeight(this FontInfo font)
		{
			return font.IsBold ? FontWeights.Bold : FontWeights.Normal;
		}

		public static Brush AsBrush(this DYMOBrush brush)
		{
			return new SolidColorBrush(ColorConverter.NativeColor(((DYMOSolidColorBrush)brush).Color));
		}

		/// <summary>
		/// Points (1/72 inch) to WPF device-independent pixels (1/96 inch): 12 pt gives 16.
		/// </summary>
		public static double ToScaledPixelFromPoints(this float points, IResolution resolution)
		{
			return points * 96.0 / 72.0;
		}

		public static Size Size(this DYMOSize size)
		{
			return new Size(size.Width, size.Height);
		}
	}
}
