/*
 * Shows a help bubble under the attached element each time the IllegalContentDelete event fires,
 * provided the help service still allows the "IllegalDelete" hint. Date-time objects get the
 * delete-date text, and every other object gets the delete-counter text. This class does not
 * derive from the base hint behavior but repeats its pattern: services located lazily, a
 * subscription ticket kept for OnDetaching, and a "don't show" choice recorded against the same
 * token name.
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
    public class CounterLikeObjectHintBehavior : Behavior<DependencyObject>
    {

        private IHelpService _helpService;
        private IDYMOEventService _eventService;
        private const string HINTTOKEN = "IllegalDelete";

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
        /// <summary>
        /// The subscription ticket from OnAttached. A null value means there is no subscription, so
        /// OnDetaching then does nothing.
        /// </summary>
        private object EventToken
        {
            get;
            set;
        }

        private void OnIllegalContentDelete(ILabelObject obj)
        {
            // The display check runs before anything is built, so no bubble is created while the
            // hint is turned off.
            if (BubbleShouldDisplay)
            {
                DYMOHelpBubble bubble = new DYMOHelpBubble();
                bubble.PlacementTarget = AssociatedObject as UIElement;
                bubble.BubblePlacement = EBubblePlacement.BottomLeftAligned;
                bubble.Header = HelpBubblesLoc.Tip;
                // Only IDateTimeObject is tested. Any other object, whatever its kind, gets the
                // counter text.
                if (obj is IDateTimeObject)
                {
                    bubble.StringContent = HelpBubblesLoc.DeleteDate;
                }
                else
                {
                    bubble.StringContent = HelpBubblesLoc.DeleteCounter;
                }
                bubble.IsOpen = true;
                bubble.Closed += Bubble_Closed;
                bubble.OnDontShowChanged += Bubble_OnDontShowChanged;
            }
        }

        /// <summary>
        /// Turns the hint off for good whenever the option changes. The new flag value in e is not
        /// read.
        /// </summary>
        void Bubble_OnDontShowChanged(object sender, bool e)
        {
            HelpService.DontShowHint(HintToken);
        }

        void Bubble_Closed(object sender, EventArgs e)
        {
            (sender as DYMOHelpBubble).Closed -= Bubble_Closed;
            (sender as DYMOHelpBubble).OnDontShowChanged -= Bubble_OnDontShowChanged;
        }

        protected override void OnAttached()
        {
            EventToken = EventService.GetEvent<IllegalContentDelete>().Subscribe(OnIllegalContentDelete);
        }

        protected override void OnDetaching()
        {
            if (EventToken != null)
            {
                EventService.GetEvent<IllegalContentDelete>().Unsubscribe(EventToken);
                EventToken = null;
            }
        }

        protected virtual bool BubbleShouldDisplay
        {
            get { return HelpService.ShouldShowHint(HintToken); }
        }

        /// <summary>
        /// Builds a new token on every read, named from HINTTOKEN. Both ShouldShowHint and
        /// DontShowHint receive this name, which keeps the show check and the opt-out in step.
        /// </summary>
        protected HintToken HintToken
        {
            get
            {
                HintToken token = new HintToken();
                token.Name = HINTTOKEN;
                return token;
            }
        }
    }
}
