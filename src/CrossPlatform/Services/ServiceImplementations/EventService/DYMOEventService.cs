/*
 * Returns one instance per event type. It is created with its parameterless constructor on first
 * request and reused afterwards. The dictionary is locked, so concurrent first requests still
 * share one instance.
 */
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	/// <summary>
	/// Hands out one instance per event type.
	/// </summary>
	[DYMOExport(typeof(IDYMOEventService), true)]
	public class DYMOEventService : IDYMOEventService
	{
		private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

		public TEvent GetEvent<TEvent>() where TEvent : new()
		{
			lock (_events)
			{
				object ev;
				if (!_events.TryGetValue(typeof(TEvent), out ev))
				{
					ev = new TEvent();
					_events[typeof(TEvent)] = ev;
				}
				return (TEvent)ev;
			}
		}
	}
}
