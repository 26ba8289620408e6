using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// The label being edited, set by the start.
	/// </summary>
	[DYMOExport(typeof(ILabelService), true)]
	public class LabelService : ILabelService
	{
		public ILabel<ILayoutManager> CurrentLabel { get; set; }
	}

	/// <summary>
	/// The selected objects of the current label.
	/// </summary>
	[DYMOExport(typeof(ILabelObjectService), true)]
	public class LabelObjectService : ILabelObjectService
	{
		private readonly List<ILabelObject> _currentLabelObjects = new List<ILabelObject>();

		public ICollection<ILabelObject> CurrentLabelObjects
		{
			get { return _currentLabelObjects; }
		}
	}

	/// <summary>
	/// New label objects as the user's defaults have them: text objects hold one empty span in
	/// Arial 12 black, FitMode None.
	/// </summary>
	[DYMOExport(typeof(IPreferenceService), true)]
	public class PreferenceService : IPreferenceService
	{
		private static readonly Dictionary<Type, Type> _classes = new Dictionary<Type, Type>
		{
			{ typeof(ITextObject), typeof(TextObject) },
			{ typeof(IAddressObject), typeof(AddressObject) },
			{ typeof(IDateTimeObject), typeof(DateTimeObject) },
			{ typeof(ICounterObject), typeof(CounterObject) },
			{ typeof(IBarcodeObject), typeof(BarcodeObject) },
			{ typeof(IQRCodeObject), typeof(QRCodeObject) }
		};

		public T GetDefaultLabelObject<T>()
		{
			Type type;
			if (!_classes.TryGetValue(typeof(T), out type))
			{
				throw new NotSupportedException("No label object implements " + typeof(T).FullName + ".");
			}
			return (T)Activator.CreateInstance(type);
		}
	}
}
