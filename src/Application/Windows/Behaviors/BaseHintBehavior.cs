/*
 * Attaches to a WPF element and listens for the label-object active-tab-changed event. On each
 * event it builds a help bubble anchored under that element, with text from a localized resource
 * chosen by the object's kind. Subclasses supply the hint token, the prefix of the resource key
 * and any extra display conditions. The bubble opens only when BubbleShouldDisplay is true.
 * Services are resolved from the service locator on first use and then cached. A "don't show"
 * choice in an open bubble is recorded against the hint token, and both bubble handlers are
 * unhooked when it closes.
 */
using DYMO.Application.Windows.Controls;
using DYMO.Application.Windows.Resources.Localization;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace DYMO.Application.Windows.Behaviors
{
	public class BaseHintBehavior : Behavior<DependencyObject>
	{
		#region variables
		private IDYMOEventService _eventService;
		private ILabelService _labelService;
		private ILabelObjectService _labelObjectService;
		private IHelpService _helpService;
		#endregion

		/// <summary>
		/// Resolved on first access and cached in the field, so later reads return the same
		/// instance. The other three service properties follow the same pattern.
		/// </summary>
		protected IDYMOEventService EventService
		{
			get
			{
				if (_eventService == null)
				{
					_eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
				}
				return _eventService;
			}
		}
		protected ILabelService LabelService
		{
			get
			{
				if (_labelService == null)
				{
					_labelService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value;
				}
				return _labelService;
			}
		}
		protected ILabelObjectService LabelObjectService
		{
			get
			{
				if (_labelObjectService == null)
				{
					_labelObjectService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelObjectService>().Value;
				}
				return _labelObjectService;
			}
		}
		protected IHelpService HelpService
		{
			get
			{
				if (_helpService == null)
				{
					_helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
				}
				return _helpService;
			}
		}
		protected const string ADDRESSOBJECT = "AddressObject";
		protected const string TEXTOBJECT = "TextObject";
		protected const string IMAGEOBJECT = "ImageObject";
		protected const string SHAPEOBJECT = "ShapeObject";
		protected const string LINEOBJECT = "LineObject";
		protected const string BARCODEOBJECT = "BarcodeObject";
		protected const string QRCODEOBJECT = "QRCodeObject";
		protected const string DATETIMEOBJECT = "DateTimeObject";
		protected const string COUNTEROBJECT = "CounterObject";

		protected override void OnAttached()
		{
			base.OnAttached();
			// The returned ticket is stored because Unsubscribe in OnDetaching needs it to remove
			// this handler.
			EventTicket = EventService.GetEvent<LabelObjectActiveTabChangedEvent>().Subscribe(OnLabelObjectTabChanged);
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// The null check makes a repeated detach, or a detach with no earlier attach, do
			// nothing. Clearing the ticket keeps the next detach a no-op.
			if (EventTicket != null)
			{
				EventService.GetEvent<LabelObjectActiveTabChangedEvent>().Unsubscribe(EventTicket);
				EventTicket = null;
			}
		}
		#region Properties
		private object EventTicket
		{
			get;
			set;
		}
		/// <summary>
		/// Set by OnLabelObjectTabChanged before the text is built and the display check runs.
		/// Subclass checks read it, and it is null until the first event arrives.
		/// </summary>
		protected ILabelObject LabelObject
		{
			get;
			set;
		}
		protected virtual bool BubbleShouldDisplay
		{
			get
			{
				return HelpService.ShouldShowHint(HintToken);
			}
		}

		/// <summary>
		/// Subclasses override this with their own hint name. Every read builds a new token, so the
		/// show check and the don't-show call each get their own instance carrying the same name.
		/// </summary>
		protected virtual HintToken HintToken
		{
			get
			{
				HintToken token = new HintToken();
				token.Name = "BogusName";
				return token;
			}
		}
		#endregion

		protected virtual string DetermineStringContent(ILabelObject labelObject)
		{
			return "";
		}

		/// <summary>
		/// Builds the resource key as prefix plus an object-kind name, then looks it up in
		/// HelpBubblesLoc. For example, "Add" with an IAddressObject gives "AddAddressObject".
		/// Address, date-time and counter are tested before text, so an object that also implements
		/// ITextObject takes the earlier match. A kind matching none of the tests throws
		/// NotSupportedException.
		/// </summary>
		protected string DetermineStringContent(ILabelObject labelObject, string prefix)
		{
			string stringContentName = prefix;
			if (labelObject is IAddressObject)
			{
				stringContentName += ADDRESSOBJECT;
			}
			else if (labelObject is IDateTimeObject)
			{
				stringContentName += DATETIMEOBJECT;
			}
			else if (labelObject is ICounterObject)
			{
				stringContentName += COUNTEROBJECT;
			}
			else if (labelObject is ITextObject)
			{
				stringContentName += TEXTOBJECT;
			}
			else if (labelObject is IImageObject)
			{
				stringContentName += IMAGEOBJECT;
			}
			else if (labelObject is ILineObject)
			{
				stringContentName += LINEOBJECT;
			}
			else if (labelObject is IShapeObject)
			{
				stringContentName += SHAPEOBJECT;
			}
			else if (labelObject is IQRCodeObject)
			{
				stringContentName += QRCODEOBJECT;
			}
			else if (labelObject is IBarcodeObject)
			{
				stringContentName += BARCODEOBJECT;
			}
			else
			{
				throw new NotSupportedException();
			}
			return HelpBubblesLoc.ResourceManager.GetString(stringContentName);
		}

		protected virtual void OnLabelObjectTabChanged(ILabelObject labelObject)
		{
			LabelObject = labelObject;

			// The bubble is built and its text looked up on every event, before the display check.
			// A failed lookup therefore surfaces even when the hint would stay closed.
			DYMOHelpBubble bubble = new DYMOHelpBubble();
			bubble.PlacementTarget = AssociatedObject as UIElement;
			bubble.BubblePlacement = EBubblePlacement.BottomLeftAligned;
			bubble.Header = HelpBubblesLoc.Tip;
			bubble.StringContent = DetermineStringContent(LabelObject);
			// Handlers are attached only to a bubble that opens, and Bubble_Closed removes them
			// again.
			if (BubbleShouldDisplay)
			{
				bubble.IsOpen = true;
				bubble.Closed += Bubble_Closed;
				bubble.OnDontShowChanged += Bubble_OnDontShowChanged;
			}
		}



		void Bubble_OnDontShowChanged(object sender, bool e)
		{
			// The sender and the flag value are ignored. Any change of the don't-show option marks
			// this behavior's hint token as not to be shown.
			HelpService.DontShowHint(HintToken);
		}
		/// <summary>
		/// Removes both handlers from the closed bubble so it no longer calls back into this
		/// behavior.
		/// </summary>
		void Bubble_Closed(object sender, EventArgs e)
		{
			(sender as DYMOHelpBubble).Closed -= Bubble_Closed;
			(sender as DYMOHelpBubble).OnDontShowChanged -= Bubble_OnDontShowChanged;
		}
	}
}
