using DYMO.LabelAPI;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using DYMO.CrossPlatform.Common;

namespace DYMO.Application.Windows.ValueConverters
{
	/// <summary>
	/// Provides conversion from DYMOSolidColorBrush to DYMOColor
	/// </summary>
	public class DYMOBrushToDYMOColorConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Convert DYMOSolidColorBrush to DYMOColor
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A value that is not a DYMOSolidColorBrush, including null, throws
			// NullReferenceException here.
			return (value as DYMOSolidColorBrush).Color;
		}

		/// <summary>
		/// Convert DYMOColor to DYMOSolidColorBrush
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			DYMOColor dColor = value as DYMOColor;
			// A null colour makes the binding get null rather than a brush.
			if (dColor == null)
			{
				dColor = DYMOColor.LightBlue;
				DYMOLog.Info("Unable to ConvertBack null Color  ColorConverter");
				return null;
			}

			return new DYMOSolidColorBrush(dColor);
		}
	}

	/// <summary>
	/// Provides converting from DYMOColor to Color
	/// </summary>
	public class DYMOColorToNativeColorConverter : IValueConverter
	{
		/// <summary>
		/// converts from DYMOColor to Color
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return LabelAPI.Windows.ColorConverter.NativeColor(value as DYMOColor);
		}

		/// <summary>
		/// converts from Color to DYMOColor
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The direct cast throws if the value is null or not a Color.
			return LabelAPI.Windows.ColorConverter.ToDYMOColor((Color)value);
		}
	}
}
