/*
 * Tests DYMOEventService and DYMOEvent. GetEvent returns one instance per event type. Subscribers
 * are called in the order they subscribed, and Unsubscribe takes the token returned by Subscribe.
 * A publish reaches only the subscribers present when it starts. A default subscriber runs on the
 * SynchronizationContext captured when it subscribed, while a SameThread subscriber runs on the
 * publishing thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using Xunit;

namespace DYMO.Core.Tests
{
	public class EventServiceTests
	{
		private class TestEvent : DYMOEvent<string>
		{
		}

		/// <summary>
		/// Records what is posted to it instead of running it.
		/// </summary>
		private class RecordingContext : SynchronizationContext
		{
			public readonly List<Action> Posted = new List<Action>();

			public override void Post(SendOrPostCallback d, object state)
			{
				Posted.Add(() => d(state));
			}
		}

		[Fact]
		public void PublishReachesSubscribersInOrderUntilTheyUnsubscribe()
		{
			DYMOEventService service = new DYMOEventService();
			Assert.Same(service.GetEvent<TestEvent>(), service.GetEvent<TestEvent>());
			List<string> calls = new List<string>();
			TestEvent ev = service.GetEvent<TestEvent>();
			object first = ev.Subscribe(p => calls.Add("1" + p));
			ev.Subscribe(p => calls.Add("2" + p));
			ev.Subscribe(p => calls.Add("3" + p));

			ev.Publish("a");
			// The token from the first Subscribe removes only that subscriber; the other two still
			// receive "b".
			ev.Unsubscribe(first);
			ev.Publish("b");

			Assert.Equal(new[] { "1a", "2a", "3a", "2b", "3b" }, calls);
		}

		[Fact]
		public void PublishReachesOnlyTheSubscribersPresentWhenItIsCalled()
		{
			TestEvent ev = new TestEvent();
			List<string> calls = new List<string>();
			// Publishing with no subscribers does nothing, and the event is not replayed to later
			// subscribers.
			ev.Publish("early");
			ev.Subscribe(p =>
			{
				calls.Add("outer " + p);
				// A subscriber added during the publish of "a" does not receive "a", so "inner a"
				// never appears.
				ev.Subscribe(q => calls.Add("inner " + q));
			});

			ev.Publish("a");

			Assert.Equal(new[] { "outer a" }, calls);
		}

		[Fact]
		public void DefaultSubscribersRunOnTheirCapturedContextAndSameThreadOnesOnThePublisher()
		{
			TestEvent ev = new TestEvent();
			RecordingContext context = new RecordingContext();
			List<string> calls = new List<string>();
			SynchronizationContext old = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			try
			{
				ev.Subscribe(p => calls.Add("default " + p));
				ev.Subscribe(p => calls.Add("same " + p), EDYMOEventType.SameThread);

				ev.Publish("here");
				// The new thread has no SynchronizationContext of its own, so the default
				// subscriber's call is posted to the captured RecordingContext rather than run
				// directly.
				Thread other = new Thread(() => ev.Publish("there"));
				other.Start();
				other.Join();
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(old);
			}

			// "default here" is called at once because the publish happens on the captured
			// context, whereas "default there" is only queued.
			Assert.Equal(new[] { "default here", "same here", "same there" }, calls);
			Action posted = Assert.Single(context.Posted);
			posted();
			// Running the queued call appends the fourth entry, after the three direct calls.
			Assert.Equal("default there", calls[3]);
		}
	}
}
