using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// A barcode object; its data starts empty.
	/// </summary>
	public class BarcodeObject : LabelObjectBase, IBarcodeObject
	{
		private DataString _data = new DataString(string.Empty);

		public DataString Data
		{
			get { return _data; }
			set
			{
				_data = value;
				OnContentChanged("Data");
			}
		}

		/// <summary>
		/// Appends a mapping of that column to the data.
		/// </summary>
		public void AddMapping(string columnName)
		{
			Data = MultiDataString.WithMapping(Data, columnName);
		}

		internal override object SaveContent()
		{
			return _data;
		}

		internal override void RestoreContent(object content)
		{
			Data = (DataString)content;
		}
	}

	/// <summary>
	/// A QR code object; its data is kept by its holder, a text holder until set.
	/// </summary>
	public class QRCodeObject : LabelObjectBase, IQRCodeObject
	{
		private QRCodeDataHolder _dataHolder;

		public QRCodeObject()
		{
			DataHolder = new TextDataHolder();
		}

		public DataString Data
		{
			get { return _dataHolder.Data; }
		}

		public QRCodeDataHolder DataHolder
		{
			get { return _dataHolder; }
			set
			{
				if (_dataHolder != null)
				{
					_dataHolder.DataChanged -= DataHolder_DataChanged;
				}
				_dataHolder = value;
				_dataHolder.DataChanged += DataHolder_DataChanged;
				OnContentChanged("DataHolder");
			}
		}

		public EQRCodeType QRDataType { get; set; }

		/// <summary>
		/// Appends a mapping of that column to the holder's data.
		/// </summary>
		public void AddMapping(string columnName)
		{
			_dataHolder.Data = MultiDataString.WithMapping(Data, columnName);
		}

		internal override object SaveContent()
		{
			return new object[] { _dataHolder, _dataHolder.Data, QRDataType };
		}

		internal override void RestoreContent(object content)
		{
			object[] saved = (object[])content;
			QRDataType = (EQRCodeType)saved[2];
			DataHolder = (QRCodeDataHolder)saved[0];
			DataHolder.Data = (DataString)saved[1];
		}

		private void DataHolder_DataChanged(object sender, System.EventArgs e)
		{
			OnContentChanged("Data");
		}
	}
}
