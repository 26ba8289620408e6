using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// A label of a size in inches; objects are added through its layout manager.
	/// </summary>
	public class DYMOLabel : ILabel<ILayoutManager>
	{
		public DYMOLabel(float width, float height)
		{
			Size = new DYMOSize(width, height);
			LayoutManager = new LabelLayoutManager(this);
		}

		public event EventHandler<LabelChangedEventArgs> LabelChanged;

		public DYMOSize Size { get; }

		public LabelLayoutManager LayoutManager { get; }

		ILayoutManager ILabel<ILayoutManager>.LayoutManager
		{
			get { return LayoutManager; }
		}

		internal void OnLabelChanged(ELabelChangeType change)
		{
			LabelChanged?.Invoke(this, new LabelChangedEventArgs(change));
		}
	}

	/// <summary>
	/// The objects of a label, in drawing order.
	/// </summary>
	public class LabelLayoutManager : ILayoutManager
	{
		private readonly DYMOLabel _label;
		private readonly List<LabelObjectBase> _objects = new List<LabelObjectBase>();

		internal LabelLayoutManager(DYMOLabel label)
		{
			_label = label;
		}

		public IEnumerable<ILabelObject> LabelObjects
		{
			get { return _objects.AsReadOnly(); }
		}

		/// <summary>
		/// Adds one of this model's label objects and raises ObjectAdded.
		/// </summary>
		public void Add(ILabelObject labelObject)
		{
			LabelObjectBase added = (LabelObjectBase)labelObject;
			_objects.Add(added);
			added.Changed += LabelObject_Changed;
			_label.OnLabelChanged(ELabelChangeType.ObjectAdded);
		}

		/// <summary>
		/// The objects with their layouts and copies of their contents.
		/// </summary>
		internal object SaveState()
		{
			return _objects.Select(o => new ObjectState { Object = o, Layout = o.Layout, Content = o.SaveContent() }).ToList();
		}

		/// <summary>
		/// Brings back the objects, their order, layouts and contents of a saved state.
		/// </summary>
		internal void RestoreState(object state)
		{
			List<ObjectState> saved = (List<ObjectState>)state;
			List<LabelObjectBase> before = _objects.ToList();
			_objects.Clear();
			_objects.AddRange(saved.Select(s => s.Object));
			foreach (LabelObjectBase removed in before.Except(_objects))
			{
				removed.Changed -= LabelObject_Changed;
				_label.OnLabelChanged(ELabelChangeType.ObjectRemoved);
			}
			foreach (LabelObjectBase added in _objects.Except(before))
			{
				added.Changed += LabelObject_Changed;
				_label.OnLabelChanged(ELabelChangeType.ObjectAdded);
			}
			foreach (ObjectState s in saved)
			{
				if (s.Object.Layout != s.Layout)
				{
					s.Object.Layout = s.Layout;
				}
				s.Object.RestoreContent(s.Content);
			}
		}

		private void LabelObject_Changed(object sender, LabelChangedEventArgs e)
		{
			_label.OnLabelChanged(e.Change);
		}

		private class ObjectState
		{
			public LabelObjectBase Object;
			public LabelObjectLayout Layout;
			public object Content;
		}
	}
}
