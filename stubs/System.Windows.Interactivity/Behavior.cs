// Replacement of System.Windows.Interactivity's Behavior (package not served here): own code holding
// only what the behaviours of this program call. A behaviour is attached to one element, which it
// reaches through AssociatedObject between OnAttached and OnDetaching.
using System;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
	/// <summary>
	/// A behaviour that can be attached to one element. It is a Freezable so that, inside the
	/// element's Interaction.Behaviors collection, its own dependency properties can be bound.
	/// </summary>
	public abstract class Behavior : Animatable
	{
		/// <summary>
		/// The element this behaviour is attached to; null while detached.
		/// </summary>
		protected DependencyObject AssociatedObject { get; private set; }

		/// <summary>
		/// Attaches the behaviour to the element and calls OnAttached.
		/// </summary>
		public void Attach(DependencyObject dependencyObject)
		{
			AssociatedObject = dependencyObject;
			OnAttached();
		}

		/// <summary>
		/// Calls OnDetaching and detaches the behaviour from its element.
		/// </summary>
		public void Detach()
		{
			if (AssociatedObject != null)
			{
				OnDetaching();
				AssociatedObject = null;
			}
		}

		/// <summary>
		/// Called once the behaviour is attached, to hook the element.
		/// </summary>
		protected virtual void OnAttached()
		{
		}

		/// <summary>
		/// Called before the behaviour is detached, to unhook the element.
		/// </summary>
		protected virtual void OnDetaching()
		{
		}

		protected override Freezable CreateInstanceCore()
		{
			return (Freezable)Activator.CreateInstance(GetType());
		}
	}

	/// <summary>
	/// A behaviour for elements of type T.
	/// </summary>
	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		/// <summary>
		/// The element this behaviour is attached to; null while detached.
		/// </summary>
		protected new T AssociatedObject
		{
			get { return (T)base.AssociatedObject; }
		}
	}
}
