using System;
using System.ComponentModel;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// The base of the label objects: the layout and the change notifications. A label hears
	/// every change of layout or content, including changes made inside the content.
	/// </summary>
	public abstract class LabelObjectBase : ILabelObject
	{
		private LabelObjectLayout _layout = new LabelObjectLayout(0, 0, 1, 0.5f);

		public event PropertyChangedEventHandler PropertyChanged;

		public event EventHandler<LabelObjectContentChangedEventArgs> ContentChanged;

		internal event EventHandler<LabelChangedEventArgs> Changed;

		/// <summary>
		/// In inches; 1 x 0.5 at the top left corner until set.
		/// </summary>
		public LabelObjectLayout Layout
		{
			get { return _layout; }
			set
			{
				_layout = value;
				OnPropertyChanged("Layout");
				OnChanged(ELabelChangeType.ObjectLayoutChanged);
			}
		}

		/// <summary>
		/// Raises PropertyChanged and ContentChanged for a replaced part of the content.
		/// </summary>
		protected void OnContentChanged(string propertyName)
		{
			OnPropertyChanged(propertyName);
			ContentChanged?.Invoke(this, new LabelObjectContentChangedEventArgs(propertyName));
			OnChanged(ELabelChangeType.ObjectContentChanged);
		}

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Tells the label of a change, e.g. one made inside the content.
		/// </summary>
		protected void OnChanged(ELabelChangeType change)
		{
			Changed?.Invoke(this, new LabelChangedEventArgs(change));
		}

		/// <summary>
		/// A copy of the content that later changes do not touch.
		/// </summary>
		internal abstract object SaveContent();

		internal abstract void RestoreContent(object content);
	}
}
