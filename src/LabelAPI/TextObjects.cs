using System;
using System.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// A text object; it starts with one empty span in Arial 12 black, FitMode None.
	/// </summary>
	public class TextObject : LabelObjectBase, ITextObject
	{
		private DYMOFormattedText _formattedText;

		public TextObject()
		{
			_formattedText = new DYMOFormattedText();
			_formattedText.SetString(string.Empty, new FontInfo("Arial", 12, Brushes.Black));
			_formattedText.FormattedTextChanged += FormattedText_FormattedTextChanged;
		}

		/// <summary>
		/// Setting it fits AutoFitAll text to the layout, then raises PropertyChanged and
		/// ContentChanged ("FormattedText").
		/// </summary>
		public DYMOFormattedText FormattedText
		{
			get { return _formattedText; }
			set
			{
				_formattedText.FormattedTextChanged -= FormattedText_FormattedTextChanged;
				_formattedText = value;
				_formattedText.UpdateAutoFitFontSize(Layout.Size);
				_formattedText.FormattedTextChanged += FormattedText_FormattedTextChanged;
				OnContentChanged("FormattedText");
			}
		}

		public ETextFitMode FitMode
		{
			get { return _formattedText.FitMode; }
			set
			{
				_formattedText.FitMode = value;
				foreach (TextSpan span in _formattedText.AllTextSpans)
				{
					span.FitMode = value;
				}
			}
		}

		/// <summary>
		/// Appends a span of that column to the last line, in the font of the last span.
		/// </summary>
		public void AddMapping(string columnName)
		{
			TextSpan last = _formattedText.AllTextSpans.LastOrDefault();
			FontInfo font = last != null ? (FontInfo)last.FontInformation.Clone() : new FontInfo("Arial", 12, Brushes.Black);
			_formattedText.AddTextSpanToLastLine(new DataMappingTextSpan(columnName, font, _formattedText.FitMode));
		}

		internal override object SaveContent()
		{
			return _formattedText.Copy();
		}

		internal override void RestoreContent(object content)
		{
			FormattedText = ((DYMOFormattedText)content).Copy();
		}

		private void FormattedText_FormattedTextChanged(object sender, DYMOFormattedTextChangedEventArgs e)
		{
			OnChanged(ELabelChangeType.ObjectContentChanged);
		}
	}

	public class AddressObject : TextObject, IAddressObject
	{
	}

	/// <summary>
	/// A one-line text of a prefix span, a fixed span and a postfix span.
	/// </summary>
	public abstract class PrePostTextObject : TextObject, IPrePostTextObject
	{
		protected PrePostTextObject(string fixedText)
		{
			FontInfo font = FormattedText.AllTextSpans[0].FontInformation;
			LineTextSpan line = new LineTextSpan(ETextFitMode.None);
			line.TextSpans.Add(new TextSpan(string.Empty, (FontInfo)font.Clone(), ETextFitMode.None));
			line.TextSpans.Add(new FixedTextSpan(fixedText, (FontInfo)font.Clone(), ETextFitMode.None));
			line.TextSpans.Add(new TextSpan(string.Empty, (FontInfo)font.Clone(), ETextFitMode.None));
			FormattedText.LineTextSpans.Clear();
			FormattedText.LineTextSpans.Add(line);
		}

		public TextSpan PrefixSpan
		{
			get { return SpanOfFirstLine(0); }
		}

		public TextSpan PostfixSpan
		{
			get { return SpanOfFirstLine(2); }
		}

		private TextSpan SpanOfFirstLine(int index)
		{
			LineTextSpan line = FormattedText.FirstLineTextSpans;
			return line != null && line.TextSpans.Count > index ? line.TextSpans[index] : null;
		}
	}

	/// <summary>
	/// The date of its creation between a prefix and a postfix.
	/// </summary>
	public class DateTimeObject : PrePostTextObject, IDateTimeObject
	{
		public DateTimeObject()
			: base(DateTime.Today.ToShortDateString())
		{
		}
	}

	/// <summary>
	/// A counter, starting at 1, between a prefix and a postfix.
	/// </summary>
	public class CounterObject : PrePostTextObject, ICounterObject
	{
		public CounterObject()
			: base("1")
		{
		}
	}
}
