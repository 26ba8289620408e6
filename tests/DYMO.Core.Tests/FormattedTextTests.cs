/*
 * Exercises formatted text. SetString splits on both \r\n and \n into one line of spans each, and
 * ToString joins the lines with \n. RemoveSpan removes by instance, and the auto-fit font size is
 * computed from a size in inches.
 */
using DYMO.LabelAPI;
using Xunit;

namespace DYMO.Core.Tests
{
	public class FormattedTextTests
	{
		[Fact]
		public void SetStringMakesOneSpanPerLineAndToStringJoinsThem()
		{
			DYMOFormattedText text = new DYMOFormattedText();
			text.SetString("first\r\nsecond\nthird", new FontInfo("Courier", 9, Brushes.Black));
			text.AddTextSpanToLastLine(new DataMappingTextSpan("Name", new FontInfo("Arial", 9, Brushes.Black), ETextFitMode.None));
			text.AddTextSpanToLastLine(new TextSpan("!", new FontInfo("Arial", 9, Brushes.Black), ETextFitMode.None));
			Assert.Equal(3, text.LineTextSpans.Count);
			// Mapped spans read as their column name, so the last line reads "thirdName!".
			Assert.Equal("first\nsecond\nthirdName!", text.ToString());

			// Called without a font, SetString keeps the font of the text it replaces, leaving a
			// single Courier span.
			text.SetString("again");
			TextSpan span = Assert.Single(text.AllTextSpans);
			Assert.Equal("Courier", span.FontInformation.FontName);
			Assert.Equal("again", text.ToString());
		}

		[Fact]
		public void MappingAColumnOntoANewTextObjectReadsAsThatColumnsName()
		{
			TextObject text = new TextObject();
			text.AddMapping("Name");

			Assert.Equal("Name", text.FormattedText.ToString());
		}

		[Fact]
		public void RemoveSpanRemovesThatInstanceAndTellsOfTheChange()
		{
			DYMOFormattedText text = new DYMOFormattedText();
			text.SetString("a\nb");
			TextSpan mapped = new DataMappingTextSpan("Name", new FontInfo("Arial", 9, Brushes.Black), ETextFitMode.None);
			text.AddTextSpanToLastLine(mapped);
			int changes = 0;
			text.FormattedTextChanged += (s, e) => changes++;

			// A clone is a different instance, so nothing is removed and no change is raised; the
			// three spans are "a", "b" and the mapped one.
			text.RemoveSpan((TextSpan)mapped.Clone());
			Assert.Equal(3, text.AllTextSpans.Count);
			Assert.Equal(0, changes);
			text.RemoveSpan(mapped);
			Assert.Equal(2, text.AllTextSpans.Count);
			Assert.Equal(1, changes);
		}

		[Theory]
		[InlineData("abcd", 2f, 0.5f, 30f)]        // height-bound: 0.5 in * 72 / 1.2
		[InlineData("abcdefghij", 1f, 1f, 14.4f)]  // width-bound: 1 in * 72 / (10 * 0.5)
		public void AutoFitAllFitsTheFontSizeToTheSizeInInches(string value, float width, float height, float expected)
		{
			// By the same formulas, the other bound is 72 for "abcd" (2 * 72 / (4 * 0.5)) and 60
			// for ten letters (1 * 72 / 1.2), so each case expects the smaller bound.
			DYMOFormattedText text = new DYMOFormattedText { FitMode = ETextFitMode.AutoFitAll };
			text.SetString(value);

			text.UpdateAutoFitFontSize(new DYMOSize(width, height));

			foreach (TextSpan span in text.AllTextSpans)
			{
				Assert.Equal(expected, span.FontInformation.FontSize, 3);
			}
		}

		[Theory]
		[InlineData(ETextFitMode.None, false)]
		[InlineData(ETextFitMode.AutoFitAll, true)]
		public void AutoFitLeavesTheSizeAloneUnlessAutoFitAllAndEnabled(ETextFitMode fitMode, bool disabled)
		{
			DYMOFormattedText text = new DYMOFormattedText { FitMode = fitMode, DisableAutoFitCalculations = disabled };
			text.SetString("abcd");

			text.UpdateAutoFitFontSize(new DYMOSize(2, 0.5f));

			// 12 is the size SetString gives when no font is passed; neither fit mode None nor
			// disabled calculations may change it.
			Assert.Equal(12, text.AllTextSpans[0].FontInformation.FontSize);
		}
	}
}
