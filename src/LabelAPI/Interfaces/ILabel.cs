using System;
using System.Collections.Generic;

namespace DYMO.LabelAPI.Interfaces
{
	/// <summary>
	/// A label: its size in inches and its objects. LabelChanged tells of added and removed
	/// objects and of a change of an object's layout or content.
	/// </summary>
	public interface ILabel<T>
	{
		T LayoutManager { get; }

		DYMOSize Size { get; }

		event EventHandler<LabelChangedEventArgs> LabelChanged;
	}

	public interface ILayoutManager
	{
		IEnumerable<ILabelObject> LabelObjects { get; }
	}
}
