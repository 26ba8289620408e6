using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// The text of a text object: lines of spans, with fitting and alignment. The methods that
	/// change the spans raise FormattedTextChanged.
	/// </summary>
	public class DYMOFormattedText
	{
		// The plain estimate of the autofit: a character is half an em wide, a line 1.2 em high.
		private const float CHARACTER_WIDTH_EM = 0.5f;
		private const float LINE_HEIGHT_EM = 1.2f;
		private const float POINTS_PER_INCH = 72f;

		public DYMOFormattedText()
		{
			LineTextSpans = new List<LineTextSpan>();
		}

		public event EventHandler<DYMOFormattedTextChangedEventArgs> FormattedTextChanged;

		public ETextFitMode FitMode { get; set; }

		public EHorizAlignment HorizontalAlignment { get; set; }

		public EVertAlignment VerticalAlignment { get; set; }

		public bool IsVertical { get; set; }

		/// <summary>
		/// While set, UpdateAutoFitFontSize leaves the font sizes alone.
		/// </summary>
		public bool DisableAutoFitCalculations { get; set; }

		public IList<LineTextSpan> LineTextSpans { get; private set; }

		/// <summary>
		/// The spans of every line, in order.
		/// </summary>
		public IList<TextSpan> AllTextSpans
		{
			get { return LineTextSpans.SelectMany(l => l.TextSpans).ToList(); }
		}

		/// <summary>
		/// The first line, or null when there is none.
		/// </summary>
		public LineTextSpan FirstLineTextSpans
		{
			get { return LineTextSpans.FirstOrDefault(); }
		}

		/// <summary>
		/// Replaces the text by one span per line in the font of the first span (Arial 12 black
		/// when there is none).
		/// </summary>
		public void SetString(string text)
		{
			TextSpan first = AllTextSpans.FirstOrDefault();
			SetString(text, first != null ? first.FontInformation : new FontInfo("Arial", 12, Brushes.Black));
		}

		/// <summary>
		/// Replaces the text by one span per line ("\n" separates lines) in that font.
		/// </summary>
		public void SetString(string text, FontInfo fontInfo)
		{
			LineTextSpans.Clear();
			foreach (string line in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
			{
				LineTextSpan lts = new LineTextSpan(FitMode);
				lts.TextSpans.Add(new TextSpan(line, (FontInfo)fontInfo.Clone(), FitMode));
				LineTextSpans.Add(lts);
			}
			OnFormattedTextChanged();
		}

		/// <summary>
		/// Gives every span a copy of the font.
		/// </summary>
		public void ChangeAllFonts(FontInfo fontInfo, TextSpanChangedEventArgs args)
		{
			foreach (TextSpan span in AllTextSpans)
			{
				span.FontInformation = (FontInfo)fontInfo.Clone();
			}
			OnFormattedTextChanged();
		}

		public void AddTextSpanToLastLine(TextSpan span)
		{
			if (LineTextSpans.Count == 0)
			{
				LineTextSpans.Add(new LineTextSpan(FitMode));
			}
			LineTextSpans[LineTextSpans.Count - 1].TextSpans.Add(span);
			OnFormattedTextChanged();
		}

		/// <summary>
		/// Removes that span instance from its line.
		/// </summary>
		public void RemoveSpan(TextSpan span)
		{
			foreach (LineTextSpan line in LineTextSpans)
			{
				if (line.TextSpans.Remove(span))
				{
					OnFormattedTextChanged();
					return;
				}
			}
		}

		/// <summary>
		/// For AutoFitAll text, sets every span to the largest font size (in points) at which the
		/// longest line fits the width and all lines fit the height of size (in inches).
		/// </summary>
		public void UpdateAutoFitFontSize(DYMOSize size)
		{
			if (FitMode != ETextFitMode.AutoFitAll || DisableAutoFitCalculations)
			{
				return;
			}
			int lines = Math.Max(1, LineTextSpans.Count);
			int longest = Math.Max(1, LineTextSpans.Select(l => l.TextSpans.Sum(s => (s.Text ?? string.Empty).Length)).DefaultIfEmpty(0).Max());
			float fontSize = Math.Min(size.Height * POINTS_PER_INCH / (lines * LINE_HEIGHT_EM),
				size.Width * POINTS_PER_INCH / (longest * CHARACTER_WIDTH_EM));
			foreach (TextSpan span in AllTextSpans)
			{
				span.FontInformation.FontSize = fontSize;
			}
			OnFormattedTextChanged();
		}

		/// <summary>
		/// The plain text: the lines joined by newlines.
		/// </summary>
		public override string ToString()
		{
			return string.Join("\n", LineTextSpans.Select(l => string.Concat(l.TextSpans.Select(s => s.Text))));
		}

		/// <summary>
		/// A copy with copies of the lines, without the handlers.
		/// </summary>
		internal DYMOFormattedText Copy()
		{
			DYMOFormattedText copy = (DYMOFormattedText)MemberwiseClone();
			copy.FormattedTextChanged = null;
			copy.LineTextSpans = LineTextSpans.Select(l => (LineTextSpan)l.Clone()).ToList();
			return copy;
		}

		private void OnFormattedTextChanged()
		{
			FormattedTextChanged?.Invoke(this, new DYMOFormattedTextChangedEventArgs());
		}
	}
}
