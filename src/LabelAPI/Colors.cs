namespace DYMO.LabelAPI
{
	/// <summary>
	/// A colour with alpha, red, green and blue each from 0 to 1.
	/// </summary>
	public class DYMOColor
	{
		public DYMOColor(float a, float r, float g, float b)
		{
			A = a;
			R = r;
			G = g;
			B = b;
		}

		public float A { get; }

		public float R { get; }

		public float G { get; }

		public float B { get; }

		public static DYMOColor Black { get; } = new DYMOColor(1, 0, 0, 0);

		/// <summary>The black of printed label text.</summary>
		public static DYMOColor LabelBlack { get; } = new DYMOColor(1, 0, 0, 0);

		public static DYMOColor LightBlue { get; } = new DYMOColor(1, 173 / 255f, 216 / 255f, 230 / 255f);
	}

	/// <summary>
	/// The base of the brushes that fonts and drawings are painted with.
	/// </summary>
	public abstract class DYMOBrush
	{
	}

	public class DYMOSolidColorBrush : DYMOBrush
	{
		public DYMOSolidColorBrush(DYMOColor color)
		{
			Color = color;
		}

		public DYMOColor Color { get; }
	}

	public static class Brushes
	{
		public static DYMOSolidColorBrush Black { get; } = new DYMOSolidColorBrush(DYMOColor.Black);

		public static DYMOSolidColorBrush Transparent { get; } = new DYMOSolidColorBrush(new DYMOColor(0, 0, 0, 0));
	}

	/// <summary>
	/// The scale of the screen: its DPI / 96.
	/// </summary>
	public class Resolution : DYMO.LabelAPI.Interfaces.IResolution
	{
		public Resolution()
		{
			Scale = ScreenScale;
		}

		/// <summary>
		/// The scale new resolutions take; 1 until the host sets it from the screen's DPI.
		/// </summary>
		public static float ScreenScale { get; set; } = 1f;

		public float Scale { get; }
	}

	/// <summary>
	/// A font with its size in points and its brush.
	/// </summary>
	public class FontInfo
	{
		public FontInfo(string fontName, float fontSize, DYMOBrush fontBrush)
		{
			FontName = fontName;
			FontSize = fontSize;
			FontBrush = fontBrush;
		}

		public string FontName { get; set; }

		public float FontSize { get; set; }

		public DYMOBrush FontBrush { get; set; }

		public bool IsBold { get; set; }

		public bool IsItalic { get; set; }

		public bool IsUnderline { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
