/*
 * Tests the conversion between barcode data and the formatted text of a text object in both
 * directions. Each literal item becomes a TextSpan and each mapping a DataMappingTextSpan that
 * carries its column name. Converting back yields a MultiDataString whose mapped item is a
 * MappableDataString.
 */
using System.Linq;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace DYMO.Core.Tests
{
	public class BarcodeToTextHelperTests
	{
		[Fact]
		public void MappedAndLiteralPartsGoToSpansAndBackInOrder()
		{
			MultiDataString data = new MultiDataString();
			data.Items.Add(new DataString("ID-"));
			data.AddMapping("Code");
			data.Items.Add(new DataString("/x"));
			BarcodeObject barcode = new BarcodeObject { Data = data };

			ITextObject text = BarcodeToTextHelper.CreateTextObjectFromBarcode(barcode);
			TextSpan[] spans = text.FormattedText.AllTextSpans.ToArray();
			Assert.Equal(new[] { typeof(TextSpan), typeof(DataMappingTextSpan), typeof(TextSpan) }, spans.Select(s => s.GetType()));
			Assert.Equal("Code", ((DataMappingTextSpan)spans[1]).ColumnName);
			// In the displayed text the mapping appears as its column name: "ID-" + "Code" + "/x".
			Assert.Equal("ID-Code/x", text.FormattedText.ToString());

			MultiDataString back = Assert.IsType<MultiDataString>(BarcodeToTextHelper.DataStringFromFormattedText(text.FormattedText));
			Assert.Equal(new[] { "ID-", "Code", "/x" }, back.Items.Select(i => i.Text));
			Assert.Equal("Code", Assert.IsType<MappableDataString>(back.Items[1]).ColumnName);
			// The exact type is checked, because a MappableDataString would also pass an
			// is-DataString test.
			Assert.Equal(typeof(DataString), back.Items[2].GetType());
		}

		[Fact]
		public void LiteralDataStaysAPlainDataStringAndEmptyDataGivesOneEmptySpan()
		{
			ITextObject text = BarcodeToTextHelper.CreateTextObjectFromDataString(new DataString("12345"));
			DataString back = BarcodeToTextHelper.DataStringFromFormattedText(text.FormattedText);
			Assert.Equal(typeof(DataString), back.GetType());
			Assert.Equal("12345", back.Text);

			// A barcode with no data still gives exactly one span, and that span is empty.
			ITextObject empty = BarcodeToTextHelper.CreateTextObjectFromBarcode(new BarcodeObject());
			Assert.Equal("", Assert.Single(empty.FormattedText.AllTextSpans).Text);
		}
	}
}
