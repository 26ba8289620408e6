// Replacement of System.Windows.Interactivity's Interaction.Behaviors (package not served here): own
// code. The attached collection attaches every behaviour added to it to its element and detaches
// every behaviour removed, so XAML can attach behaviours with
// <i:Interaction.Behaviors><local:SomeBehavior/></i:Interaction.Behaviors>.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace System.Windows.Interactivity
{
	/// <summary>
	/// The behaviours of one element.
	/// </summary>
	public sealed class BehaviorCollection : FreezableCollection<Behavior>
	{
		private readonly DependencyObject _owner;
		private readonly List<Behavior> _attached = new List<Behavior>();

		/// <summary>
		/// Only for Freezable cloning; such a copy attaches nothing.
		/// </summary>
		public BehaviorCollection()
		{
		}

		internal BehaviorCollection(DependencyObject owner)
		{
			_owner = owner;
			((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Compared with what is attached, which also covers Clear (a Reset with no item list).
			foreach (Behavior behavior in _attached.Where(b => !Contains(b)).ToList())
			{
				_attached.Remove(behavior);
				behavior.Detach();
			}
			foreach (Behavior behavior in this.Where(b => !_attached.Contains(b)).ToList())
			{
				_attached.Add(behavior);
				behavior.Attach(_owner);
			}
		}

		protected override Freezable CreateInstanceCore()
		{
			return new BehaviorCollection();
		}
	}

	/// <summary>
	/// The attached Behaviors collection.
	/// </summary>
	public static class Interaction
	{
		// Registered under another name than "Behaviors", so that XAML goes through GetBehaviors,
		// which creates the collection, rather than reading the (empty) property directly.
		private static readonly DependencyProperty BehaviorsProperty =
			DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// The element's behaviours, created on first use.
		/// </summary>
		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection(obj);
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}
	}
}
