using System.Windows.Media;

namespace DYMO.LabelAPI.Windows
{
	/// <summary>
	/// Converts label colours (channels 0 to 1) to WPF colours (bytes 0 to 255) and back.
	/// </summary>
	public static class ColorConverter
	{
		public static Color NativeColor(DYMOColor color)
		{
			return Color.FromArgb(ToByte(color.A), ToByte(color.R), ToByte(color.G), ToByte(color.B));
		}

		public static DYMOColor ToDYMOColor(Color color)
		{
			return new DYMOColor(color.A / 255f, color.R / 255f, color.G / 255f, color.B / 255f);
		}

		private static byte ToByte(float channel)
		{
			return (byte)System.Math.Round(channel * 255);
		}
	}
}
