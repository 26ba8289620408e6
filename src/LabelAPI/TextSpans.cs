using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// A run of text in one font.
	/// </summary>
	public class TextSpan
	{
		public TextSpan(string text, FontInfo fontInformation, ETextFitMode fitMode)
		{
			Text = text;
			FontInformation = fontInformation;
			FitMode = fitMode;
		}

		public string Text { get; set; }

		public FontInfo FontInformation { get; set; }

		public ETextFitMode FitMode { get; set; }

		/// <summary>
		/// A copy with its own font.
		/// </summary>
		public object Clone()
		{
			TextSpan clone = (TextSpan)MemberwiseClone();
			clone.FontInformation = FontInformation == null ? null : (FontInfo)FontInformation.Clone();
			return clone;
		}
	}

	/// <summary>
	/// A span that the user cannot edit; an editor shows it as one chip.
	/// </summary>
	public class FixedTextSpan : TextSpan
	{
		public FixedTextSpan(string text, FontInfo fontInformation, ETextFitMode fitMode)
			: base(text, fontInformation, fitMode)
		{
		}
	}

	/// <summary>
	/// A span filled from a data column; its text is the column name until a value fills it.
	/// </summary>
	public class DataMappingTextSpan : FixedTextSpan
	{
		public DataMappingTextSpan(string columnName, FontInfo fontInformation, ETextFitMode fitMode)
			: base(columnName, fontInformation, fitMode)
		{
			ColumnName = columnName;
		}

		public string ColumnName { get; }
	}

	/// <summary>
	/// One line of text: its spans in order.
	/// </summary>
	public class LineTextSpan
	{
		public LineTextSpan(ETextFitMode fitMode)
		{
			FitMode = fitMode;
			TextSpans = new List<TextSpan>();
		}

		/// <summary>
		/// A line holding one span of that text and font.
		/// </summary>
		public LineTextSpan(string text, FontInfo fontInformation)
			: this(ETextFitMode.None)
		{
			TextSpans.Add(new TextSpan(text, fontInformation, ETextFitMode.None));
		}

		public ETextFitMode FitMode { get; }

		public IList<TextSpan> TextSpans { get; private set; }

		public TextSpan FirstSpan
		{
			get { return TextSpans.FirstOrDefault(); }
		}

		/// <summary>
		/// A copy with copies of the spans.
		/// </summary>
		public object Clone()
		{
			LineTextSpan clone = (LineTextSpan)MemberwiseClone();
			clone.TextSpans = TextSpans.Select(s => (TextSpan)s.Clone()).ToList();
			return clone;
		}
	}
}
