using System.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// Turns the data of a barcode or QR code into a text object to edit, and the edited text back
	/// into data: mapped parts become DataMappingTextSpans and literal parts TextSpans.
	/// </summary>
	public static class BarcodeToTextHelper
	{
		public static ITextObject CreateTextObjectFromBarcode(IBarcodeObject barcodeObject)
		{
			return CreateTextObjectFromDataString(barcodeObject.Data);
		}

		/// <summary>
		/// One line, in Arial 12 black, AlwaysFit; one empty span for empty data.
		/// </summary>
		public static ITextObject CreateTextObjectFromDataString(DataString data)
		{
			TextObject textObject = new TextObject();
			textObject.FitMode = ETextFitMode.AlwaysFit;
			DYMOFormattedText text = textObject.FormattedText;
			FontInfo font = text.AllTextSpans[0].FontInformation;
			text.LineTextSpans[0].TextSpans.Clear();

			DataString[] parts = data is MultiDataString ? ((MultiDataString)data).Items.ToArray() : new[] { data };
			foreach (DataString part in parts.Where(p => p != null))
			{
				if (part is MappableDataString)
				{
					text.AddTextSpanToLastLine(new DataMappingTextSpan(((MappableDataString)part).ColumnName, (FontInfo)font.Clone(), ETextFitMode.AlwaysFit));
				}
				else if (!string.IsNullOrEmpty(part.Text))
				{
					text.AddTextSpanToLastLine(new TextSpan(part.Text, (FontInfo)font.Clone(), ETextFitMode.AlwaysFit));
				}
			}
			if (text.AllTextSpans.Count == 0)
			{
				text.AddTextSpanToLastLine(new TextSpan(string.Empty, font, ETextFitMode.AlwaysFit));
			}
			return textObject;
		}

		/// <summary>
		/// A MultiDataString of the spans when any span is mapped, else a DataString of the text.
		/// </summary>
		public static DataString DataStringFromFormattedText(DYMOFormattedText formattedText)
		{
			if (!formattedText.AllTextSpans.OfType<DataMappingTextSpan>().Any())
			{
				return new DataString(formattedText.ToString());
			}
			MultiDataString data = new MultiDataString();
			foreach (TextSpan span in formattedText.AllTextSpans)
			{
				if (span is DataMappingTextSpan)
				{
					data.AddMapping(((DataMappingTextSpan)span).ColumnName);
				}
				else if (!string.IsNullOrEmpty(span.Text))
				{
					data.Items.Add(new DataString(span.Text));
				}
			}
			return data;
		}
	}
}
