/*
 * Event arguments that name what changed: a span change, a label change kind, or a content
 * property name. LabelObjectBase raises the label and content ones.
 */
using System;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// Carries no data; TextObject answers it by telling its label of an ObjectContentChanged.
	/// </summary>
	public class DYMOFormattedTextChangedEventArgs : EventArgs
	{
	}

	public class TextSpanChangedEventArgs : EventArgs
	{
		public TextSpanChangedEventArgs(ETextSpanChange change)
		{
			Change = change;
		}

		public ETextSpanChange Change { get; }
	}

	public class LabelChangedEventArgs : EventArgs
	{
		public LabelChangedEventArgs(ELabelChangeType change)
		{
			Change = change;
		}

		public ELabelChangeType Change { get; }
	}

	public class LabelObjectContentChangedEventArgs : EventArgs
	{
		public LabelObjectContentChangedEventArgs(string propertyName)
		{
			PropertyName = propertyName;
		}

		public string PropertyName { get; }
	}
}
