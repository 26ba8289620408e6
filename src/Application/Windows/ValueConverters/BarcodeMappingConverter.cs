using System;
using System.Windows;
using System.Windows.Media;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services;
using DYMO.Controls.Windows.Controls;
using System.Windows.Controls;
using System.Windows.Data;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common;

namespace DYMO.Application.Windows.ValueConverters
{
	/// <summary>
	/// Provides conversion from an IBarcodeObject to an ITextObject.
	/// </summary>
	public class BarcodeMappingConverter : IValueConverter
	{
		/// <summary>
		/// Holds the last converted barcode; text edits are written back to it, so one converter
		/// instance serves one binding at a time.
		/// </summary>
		private IBarcodeObject _barcodeObject;

		/// <summary>
		/// Converts an IBarcodeObject to an ITextObject.
		/// </summary>
		/// <param name="value">IBarcodeObject</param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns>ITextObject</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			_barcodeObject = value as IBarcodeObject;

			// A null value, such as a barcode not yet set, shows nothing; any other value fails
			// loudly instead of giving an empty text object.
			if (_barcodeObject == null)
			{
				if (value == null)
					return null;
				throw new ArgumentException("Value must be an IBarcodeObject");
			}

			var textObject = ServiceLocator.Instance.CreateServiceFromInterface<IPreferenceService>().Value.GetDefaultLabelObject<ITextObject>();
			// Fonts are set before the text so that the string takes Arial 16 black; the handler
			// is attached last so that this setup does not write back to the barcode.
			textObject.FormattedText.FitMode = ETextFitMode.AlwaysAutoFit;

			textObject.FormattedText.ChangeAllFonts(new FontInfo("Arial", 16, DYMO.LabelAPI.Brushes.Black), new TextSpanChangedEventArgs(ETextSpanChange.FontAttributes));
			textObject.FormattedText.SetString(_barcodeObject.Data.Text);
			// Each edit of the text object rebuilds the barcode data, keeping the two in step.
			textObject.FormattedText.FormattedTextChanged += FormattedText_FormattedTextChanged;

			return textObject;
		}

		/// <summary>
		/// Converting back is not supported.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		private void FormattedText_FormattedTextChanged(object sender, DYMOFormattedTextChangedEventArgs e)
		{
			var text = sender as DYMOFormattedText;

			var dString = new MultiDataString();
			// Mapped spans turn into column references and all other spans into literal text, in
			// their original order.
			foreach (var ts in text.AllTextSpans)
			{
				if (ts is DataMappingTextSpan)
				{
					var ds = ts as DataMappingTextSpan;
					dString.Items.Add(new MappableDataString(ds.ColumnName));
				}
				else if (ts != null)
				{
					dString.Items.Add(new DataString(ts.Text));
				}
			}

			// Replaces the whole data string rather than patching it.
			_barcodeObject.Data = dString;
		}
	}
}
