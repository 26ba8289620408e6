using System;
using System.Collections.Generic;
using System.Threading;

namespace DYMO.CrossPlatform.Services.ServiceImplementations.EventService
{
	/// <summary>
	/// The base of every event type of the event service: subscribers receive each payload
	/// published while they are subscribed, in subscription order.
	/// </summary>
	public class DYMOEvent<TPayload>
	{
		private readonly object _lock = new object();
		private readonly List<Subscription> _subscriptions = new List<Subscription>();

		/// <summary>
		/// Subscribes the handler; the returned token unsubscribes it.
		/// </summary>
		public object Subscribe(Action<TPayload> handler, EDYMOEventType eventType = EDYMOEventType.SubscriberThread)
		{
			Subscription subscription = new Subscription(handler,
				eventType == EDYMOEventType.SameThread ? null : SynchronizationContext.Current);
			lock (_lock)
			{
				_subscriptions.Add(subscription);
			}
			return subscription;
		}

		public void Unsubscribe(object token)
		{
			lock (_lock)
			{
				_subscriptions.Remove(token as Subscription);
			}
		}

		public void Publish(TPayload payload)
		{
			Publish(payload, null, null);
		}

		/// <summary>
		/// Publishes to every subscriber but the one whose token is excluded, then calls
		/// published, on the publisher's thread; null leaves either out.
		/// </summary>
		public void Publish(TPayload payload, object excludedToken, Action published)
		{
			Subscription[] subscriptions;
			lock (_lock)
			{
				subscriptions = _subscriptions.ToArray();
			}
			foreach (Subscription subscription in subscriptions)
			{
				if (subscription != excludedToken)
				{
					subscription.Deliver(payload);
				}
			}
			published?.Invoke();
		}

		private class Subscription
		{
			private readonly Action<TPayload> _handler;
			private readonly SynchronizationContext _context;

			public Subscription(Action<TPayload> handler, SynchronizationContext context)
			{
				_handler = handler;
				_context = context;
			}

			public void Deliver(TPayload payload)
			{
				if (_context == null || _context == SynchronizationContext.Current)
				{
					_handler(payload);
				}
				else
				{
					_context.Post(state => _handler((TPayload)state), payload);
				}
			}
		}
	}
}
