using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// The data of a barcode or QR code: literal text.
	/// </summary>
	public class DataString
	{
		public DataString(string text)
		{
			Text = text;
		}

		public virtual string Text { get; }
	}

	/// <summary>
	/// The data filled from a data column; its text is the column name.
	/// </summary>
	public class MappableDataString : DataString
	{
		public MappableDataString(string columnName)
			: base(columnName)
		{
			ColumnName = columnName;
		}

		public string ColumnName { get; }
	}

	/// <summary>
	/// Data made of literal and mapped parts, in order.
	/// </summary>
	public class MultiDataString : DataString
	{
		public MultiDataString()
			: base(null)
		{
			Items = new List<DataString>();
		}

		public IList<DataString> Items { get; }

		/// <summary>
		/// The parts' texts joined.
		/// </summary>
		public override string Text
		{
			get { return string.Concat(Items.Select(i => i.Text)); }
		}

		public void AddMapping(string columnName)
		{
			Items.Add(new MappableDataString(columnName));
		}

		public static explicit operator string(MultiDataString data)
		{
			return data.Text;
		}

		/// <summary>
		/// The parts of data followed by a mapping of that column.
		/// </summary>
		internal static MultiDataString WithMapping(DataString data, string columnName)
		{
			MultiDataString result = new MultiDataString();
			if (data is MultiDataString)
			{
				foreach (DataString item in ((MultiDataString)data).Items)
				{
					result.Items.Add(item);
				}
			}
			else if (data != null && !string.IsNullOrEmpty(data.Text))
			{
				result.Items.Add(data);
			}
			result.AddMapping(columnName);
			return result;
		}
	}

	/// <summary>
	/// Holds the data of a QR code in the form of its kind.
	/// </summary>
	public abstract class QRCodeDataHolder
	{
		private DataString _data = new DataString(string.Empty);

		internal event EventHandler DataChanged;

		internal DataString Data
		{
			get { return _data; }
			set
			{
				_data = value;
				DataChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public class TextDataHolder : QRCodeDataHolder
	{
		public string Value
		{
			get { return Data.Text; }
			set { Data = new DataString(value); }
		}
	}

	public class WebAddressDataHolder : QRCodeDataHolder
	{
		public DataString Address
		{
			get { return Data; }
			set { Data = value; }
		}
	}
}
