/*
 * Wraps each selection change on a DYMOSelector in one undo transaction. The changing event opens
 * it and the changed event closes it. Both handlers are attached when the behavior attaches and
 * removed when it detaches.
 */
using DYMO.Application.Windows.Controls;
using DYMO.Controls.Windows.Behaviors;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.Application.Windows.Behaviors
{
	public class DYMOSelectorUndoBehavior : BaseUndoBehavior<DYMOSelector>
	{
		protected override void OnAttached()
		{
			AssociatedObject.SelectedValueChanging += AssociatedObject_SelectedValueChanging;
			AssociatedObject.SelectedValueChanged += AssociatedObject_SelectedValueChanged;

		}

		protected override void OnDetaching()
		{
			AssociatedObject.SelectedValueChanging -= AssociatedObject_SelectedValueChanging;
			AssociatedObject.SelectedValueChanged -= AssociatedObject_SelectedValueChanged;
		}

		/// <summary>
		/// Runs before the selector's value changes, so whatever the change does falls between
		/// StartTransaction and EndTransaction.
		/// </summary>
		void AssociatedObject_SelectedValueChanging(object sender, object e)
		{
			StartTransaction();
		}

		void AssociatedObject_SelectedValueChanged(object sender, object e)
		{
			EndTransaction();
		}
	}
}
