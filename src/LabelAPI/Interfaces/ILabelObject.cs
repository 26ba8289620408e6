using System;
using System.ComponentModel;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// An object on a label; its layout is in inches.
	/// </summary>
	public interface ILabelObject : INotifyPropertyChanged
	{
		LabelObjectLayout Layout { get; }
	}

	/// <summary>
	/// An object that data columns can be mapped into.
	/// </summary>
	public interface IDataMappable
	{
		void AddMapping(string columnName);
	}

	public interface ITextObject : ILabelObject, IDataMappable
	{
		/// <summary>
		/// Setting it replaces the instance and raises PropertyChanged and ContentChanged
		/// ("FormattedText").
		/// </summary>
		DYMOFormattedText FormattedText { get; set; }

		/// <summary>
		/// The fit mode of the text and of each span.
		/// </summary>
		ETextFitMode FitMode { get; set; }

		event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;
	}

	public interface IAddressObject : ITextObject
	{
	}

	/// <summary>
	/// A one-line text of a prefix span, a fixed span and a postfix span.
	/// </summary>
	public interface IPrePostTextObject : ITextObject
	{
		TextSpan PrefixSpan { get; }

		TextSpan PostfixSpan { get; }
	}

	public interface IDateTimeObject : IPrePostTextObject
	{
	}

	public interface ICounterObject : IPrePostTextObject
	{
	}

	public interface IImageObject : ILabelObject
	{
	}

	public interface ILineObject : ILabelObject
	{
	}

	public interface IShapeObject : ILabelObject
	{
	}

	public interface IBarcodeObject : ILabelObject, IDataMappable
	{
		DataString Data { get; set; }
	}

	public interface IQRCodeObject : ILabelObject, IDataMappable
	{
		DataString Data { get; }

		QRCodeDataHolder DataHolder { get; }

		EQRCodeType QRDataType { get; set; }
	}
}
