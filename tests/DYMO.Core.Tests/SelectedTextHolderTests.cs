/*
 * Checks SelectedTextHolder removing the text between a start and an end location, each given as
 * line, span and character index. The text is built line by line from Arial 12 spans. Cases cover
 * removal across lines, past a span's end, across spans of one line, within a counter's prefix and
 * postfix, and of all the text.
 */
using DYMO.Application.Windows.Controls;
using DYMO.LabelAPI;
using Xunit;

namespace DYMO.Core.Tests
{
	public class SelectedTextHolderTests
	{
		private static DYMOFormattedText Text(params string[][] lines)
		{
			DYMOFormattedText text = new DYMOFormattedText();
			foreach (string[] line in lines)
			{
				LineTextSpan lts = new LineTextSpan(ETextFitMode.None);
				foreach (string span in line)
				{
					lts.TextSpans.Add(new TextSpan(span, new FontInfo("Arial", 12, Brushes.Black), ETextFitMode.None));
				}
				text.LineTextSpans.Add(lts);
			}
			return text;
		}

		private static SelectedTextLocation At(int line, int span, int character)
		{
			return new SelectedTextLocation { LineNumber = line, SpanNumber = span, CharacterNumber = character };
		}

		[Fact]
		public void RemovingAcrossLinesMergesTheStartAndEndLines()
		{
			DYMOFormattedText text = Text(new[] { "Hello ", "World" }, new[] { "middle" }, new[] { "Foo", "Bar" });
			// The start is after "Wo" in "World" and the end after "Fo" in "Foo", so "Hello " +
			// "Wo" + "o" + "Bar" remain, merged into one line.
			new SelectedTextHolder(text) { StartPoint = At(0, 1, 2), EndPoint = At(2, 0, 2) }.RemoveSelectedText();

			Assert.Equal("Hello WooBar", text.ToString());
			Assert.Single(text.LineTextSpans);
		}

		[Fact]
		public void RemovingPastTheEndOfOneSpanKeepsItsHead()
		{
			DYMOFormattedText text = Text(new[] { "abcdef" });
			// Character 9 lies past the end of the six-letter span, so the removal stops at that
			// end.
			new SelectedTextHolder(text) { StartPoint = At(0, 0, 2), EndPoint = At(0, 0, 9) }.RemoveSelectedText();

			Assert.Equal("ab", text.ToString());
		}

		[Theory]
		[InlineData(0, 1, 2, 1, "af")]   // the start span keeps its head, the end span its tail
		[InlineData(1, 1, 2, 1, "abcf")] // spans before the start span stay
		[InlineData(0, 0, 1, 2, "ef")]   // a start at 0 and an end at the span's end drop both spans
		public void RemovingAcrossSpansOfOneLineKeepsTheUnselectedText(int startSpan, int startChar, int endSpan, int endChar, string expected)
		{
			DYMOFormattedText text = Text(new[] { "ab", "cd", "ef" });
			// In the first case, start 0,1 keeps "a" of "ab", end 2,1 keeps "f" of "ef", and "cd"
			// between them is removed.
			new SelectedTextHolder(text) { StartPoint = At(0, startSpan, startChar), EndPoint = At(0, endSpan, endChar) }.RemoveSelectedText();

			Assert.Equal(expected, text.ToString());
		}

		[Fact]
		public void RemovingInsideAPrefixOrAcrossTheFixedSpanTrimsOnlyPrefixAndPostfix()
		{
			CounterObject counter = new CounterObject();
			counter.PrefixSpan.Text = "No. ";
			counter.PostfixSpan.Text = " pcs";
			// Removing characters 1 to 3 of the prefix "No. " leaves "N " before the counter's
			// value 1.
			new SelectedTextHolder(counter.FormattedText) { StartPoint = At(0, 0, 1), EndPoint = At(0, 0, 3) }.RemoveSelectedTextFromPrePostObject(counter);
			Assert.Equal("N 1 pcs", counter.FormattedText.ToString());

			// When the selection runs from the prefix into the postfix, the prefix keeps "N" and
			// the postfix keeps "cs". The counter's middle span stays whole, so three spans
			// remain.
			new SelectedTextHolder(counter.FormattedText) { StartPoint = At(0, 0, 1), EndPoint = At(0, 2, 2) }.RemoveSelectedTextFromPrePostObject(counter);
			Assert.Equal("N1cs", counter.FormattedText.ToString());
			Assert.Equal(3, counter.FormattedText.AllTextSpans.Count);
		}

		[Theory]
		[InlineData(0, 2)] // one line of spans
		[InlineData(1, 1)] // several lines
		public void RemovingAllTheTextLeavesOneEmptySpanInTheFont(int endLine, int endSpan)
		{
			DYMOFormattedText text = endLine == 0 ? Text(new[] { "ab", "cd", "ef" }) : Text(new[] { "ab" }, new[] { "cd", "ef" });
			text.AllTextSpans[0].FontInformation.FontSize = 20;
			// Whether the selection covers one line or two, one empty span is left on one line,
			// and it keeps the first span's size of 20.
			new SelectedTextHolder(text) { StartPoint = At(0, 0, 0), EndPoint = At(endLine, endSpan, 2) }.RemoveSelectedText();

			TextSpan left = Assert.Single(text.AllTextSpans);
			Assert.Equal("", left.Text);
			Assert.Equal(20, left.FontInformation.FontSize);
			Assert.Single(text.LineTextSpans);
		}
	}
}
