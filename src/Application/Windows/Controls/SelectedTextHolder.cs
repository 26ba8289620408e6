/*
 * Tracks a selection in a DYMOFormattedText, made of lines that hold text spans, and deletes it in
 * place. StartPoint and EndPoint give line, span and character numbers, and ContainsData tells
 * whether they form a non-empty forward range. RemoveSelectedText trims and removes spans, merges
 * the end line into the start line, and then ensures that a line and a span remain.
 * RemoveSelectedTextFromPrePostObject only trims an object's prefix and postfix spans.
 */
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Linq;

namespace DYMO.Application.Windows.Controls
{
	public class SelectedTextHolder
	{
		public SelectedTextHolder(DYMOFormattedText formattedText)
		{
			FormattedText = formattedText;
		}

		private DYMOFormattedText FormattedText { get; set; }

		public SelectedTextLocation StartPoint { get; set; }

		public SelectedTextLocation EndPoint { get; set; }

		public bool ContainsData
		{
			get
			{
				bool containsData = false;
				// True only when both points exist and differ, both character numbers are
				// non-negative, and EndPoint compares greater than StartPoint.
				if (StartPoint != null &&
				EndPoint != null &&
				!StartPoint.Equals(EndPoint) &&
				StartPoint.CharacterNumber >= 0 &&
				EndPoint.CharacterNumber >= 0 &&
				EndPoint > StartPoint)
				{
					containsData = true;
				}
				return containsData;
			}
		}

		public void RemoveSelectedTextFromPrePostObject(IPrePostTextObject labelObject)
		{
			// A selection inside a single prefix or postfix span is deleted normally. Otherwise
			// only the prefix and postfix spans between the two span numbers on the first line are
			// cut, and other spans are left untouched.
			if (FirstSpan == LastSpan && (FirstSpan == labelObject.PrefixSpan || FirstSpan == labelObject.PostfixSpan))
			{
				RemoveSelectedText();
			}
			else
			{
				LineTextSpan line = FormattedText.LineTextSpans.First();

				for (int spanNumber = StartPoint.SpanNumber; spanNumber <= EndPoint.SpanNumber; spanNumber++)
				{
					TextSpan span = line.TextSpans[spanNumber];
					if (span == labelObject.PrefixSpan)
					{
						// The prefix keeps the text before StartPoint.CharacterNumber, so "Qty: "
						// with a start of 3 becomes "Qty"; the postfix keeps the text after the
						// end point, or is emptied when the selection runs past it.
						span.Text = span.Text.Substring(0, StartPoint.CharacterNumber);
					}
					else if (span == labelObject.PostfixSpan)
					{
						if (EndPoint.SpanNumber == spanNumber)
							span.Text = span.Text.Substring(EndPoint.CharacterNumber);
						else
							span.Text = "";
					}
				}
			}
		}

		public void RemoveSelectedText()
		{
			// The first span's font, cloned before any deletion, styles any empty line or span
			// added at the end.
			FontInfo fontInfo = FormattedText.AllTextSpans[0].FontInformation.Clone() as FontInfo;

			if (FirstSpan == LastSpan)
			{
				TextSpan textSpan = FormattedText.LineTextSpans[StartPoint.LineNumber].TextSpans[StartPoint.SpanNumber];
				int length = EndPoint.CharacterNumber - StartPoint.CharacterNumber;

				// The length is clamped to the span's end: "Hello" with a start of 1 and an end of
				// 10 removes 4 characters, leaving "H".
				if (length > textSpan.Text.Length - StartPoint.CharacterNumber)
				{
					length = textSpan.Text.Length - StartPoint.CharacterNumber;
				}

				textSpan.Text = textSpan.Text.Remove(StartPoint.CharacterNumber, length);
			}
			else
			{
				LineTextSpan cloneLine = null;
				// Lines and spans are walked backward, so removing by index never shifts an item
				// still to be visited.
				for (int line = EndPoint.LineNumber; line >= StartPoint.LineNumber; line--)
				{
					LineTextSpan lineTextSpan = FormattedText.LineTextSpans[line];
					if (line == EndPoint.LineNumber)
					{
						for (int span = EndPoint.SpanNumber; span >= (line == StartPoint.LineNumber ? StartPoint.SpanNumber : 0); span--)
						{
							TextSpan textSpan = lineTextSpan.TextSpans[span];
							// When the start and end share a line, a start span cut at character 0
							// falls through and is removed whole.
							if (line == StartPoint.LineNumber && span == StartPoint.SpanNumber && StartPoint.CharacterNumber > 0)
							{
								textSpan.Text = textSpan.Text.Substring(0, StartPoint.CharacterNumber);
							}
							else if (span < EndPoint.SpanNumber)
							{
								lineTextSpan.TextSpans.Remove(textSpan);
							}
							else if (span == EndPoint.SpanNumber)
							{
								// An end point at the span's end drops the whole span.
								if (EndPoint.CharacterNumber >= textSpan.Text.Length)
								{
									lineTextSpan.TextSpans.Remove(textSpan);
								}
								else
								{
									textSpan.Text = textSpan.Text.Substring(EndPoint.CharacterNumber);
								}
							}
						}

						if (EndPoint.LineNumber != StartPoint.LineNumber)
						{
							// The end line's leftover spans go into cloneLine and are appended to
							// the start line: for example, "abc" and "def" selected from character
							// 2 to character 2 leave "ab" followed by "f".
							cloneLine = lineTextSpan.Clone() as LineTextSpan;
							FormattedText.LineTextSpans.RemoveAt(line);
						}
					}
					else if (line == StartPoint.LineNumber)
					{
						for (int span = lineTextSpan.TextSpans.Count - 1; span >= StartPoint.SpanNumber; span--)
						{
							TextSpan textSpan = lineTextSpan.TextSpans[span];
							if (span == StartPoint.SpanNumber)
							{
								if (StartPoint.CharacterNumber == 0)
								{
									lineTextSpan.TextSpans.Remove(textSpan);
								}
								else
								{
									textSpan.Text = textSpan.Text.Substring(0, StartPoint.CharacterNumber);
								}
							}
							else if (span > StartPoint.SpanNumber)
							{
								lineTextSpan.TextSpans.Remove(textSpan);
							}
						}
						if (cloneLine != null)
						{
							foreach (TextSpan tSpan in cloneLine.TextSpans)
							{
								lineTextSpan.TextSpans.Add(tSpan);
							}
							cloneLine = null;
						}
					}
					else
					{
						FormattedText.LineTextSpans.RemoveAt(line);
					}
				}
			}

			// Deleting everything still leaves one empty line and one empty span in the saved
			// font.
			if (FormattedText.LineTextSpans.Count == 0)
			{
				FormattedText.LineTextSpans.Add(new LineTextSpan("", fontInfo));
			}

			if (FormattedText.AllTextSpans.Count == 0)
			{
				FormattedText.LineTextSpans[0].TextSpans.Add(new TextSpan("", fontInfo, ETextFitMode.None));
			}
		}

		private TextSpan FirstSpan
		{
			get
			{
				// Read from the current spans, so RemoveSelectedText compares FirstSpan with
				// LastSpan before editing anything.
				return FormattedText.LineTextSpans[StartPoint.LineNumber].TextSpans[StartPoint.SpanNumber];
			}
		}

		private TextSpan LastSpan
		{
			get
			{
				return FormattedText.LineTextSpans[EndPoint.LineNumber].TextSpans[EndPoint.SpanNumber];
			}
		}
	}
}
