/*
 * Shows a help bubble for one named help tip and dims the surrounding UI while the bubble is open.
 * On attach it listens for CurrentHelpTipChangedEvent, and each bundle updates the bubble's page
 * numbers. When a bundle's token name equals TokenName, the behavior publishes a lightbox request
 * and opens the bubble. While the bubble is shown, the behavior listens for it closing and for any
 * other lightbox request, and either one unhooks both listeners. Closing also publishes
 * LightboxCloseEvent.
 */
using System;
using System.Linq;
using System.Windows;
using DYMO.Application.Windows.Controls;
using System.Windows.Interactivity;
using DYMO.Application.Windows.Resources.Localization;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.Events;
using DYMO.DCDesktop.Events;

namespace DYMO.Application.Windows.Behaviors
{
    /// <summary>
    /// Show help tips
    /// </summary>
    public class HelpBehavior : Behavior<DependencyObject>
    {
        public static readonly DependencyProperty HelpBubbleProperty =
            DependencyProperty.Register("HelpBubble", typeof(DYMOHelpBubble), typeof(HelpBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The default is the literal "TokenName". The callback runs only when the value differs
        /// from it, and that is when the bubble gets created.
        /// </summary>
        public static readonly DependencyProperty TokenNameProperty =
            DependencyProperty.Register("TokenName", typeof(string), typeof(HelpBehavior), new FrameworkPropertyMetadata("TokenName", OnTokenNameChanged));

        public static readonly DependencyProperty BubblePlacementProperty =
            DependencyProperty.Register("BubblePlacement", typeof(EBubblePlacement), typeof(HelpBehavior),
                new FrameworkPropertyMetadata(EBubblePlacement.None));

        /// <summary>
        /// These hold the tickets returned by Subscribe and handed back to Unsubscribe; each is
        /// null when not subscribed.
        /// </summary>
        private object LightBoxRequestedEventTicket { get; set; }
        private object HelpChangedEventTicket { get; set; }

        private IDYMOEventService _eventService;
        protected IDYMOEventService EventService
        {
            get
            {
                // Resolved on first use, normally from OnAttached, and reused afterwards.
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return _eventService;
            }
        }

        public DYMOHelpBubble HelpBubble
        {
            get { return (DYMOHelpBubble)GetValue(HelpBubbleProperty); }
            set { SetValue(HelpBubbleProperty, value); }
        }

        public string TokenName
        {
            get { return (string)GetValue(TokenNameProperty); }
            set { SetValue(TokenNameProperty, value); }
        }

        private static void OnTokenNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var behavior = obj as HelpBehavior;
            if (behavior != null)
            {
                // Each TokenName change builds a new bubble, replacing any HelpBubble set
                // directly, and loads its text from the resources for the new name.
                behavior.HelpBubble = new DYMOHelpBubble();
                behavior.HelpBubble.Header = behavior.Header;
                behavior.HelpBubble.StringContent = behavior.Content;
            } 
        }

        public EBubblePlacement BubblePlacement
        {
            get { return (EBubblePlacement)GetValue(BubblePlacementProperty); }
            set { SetValue(BubblePlacementProperty, value); }
        }

        string Header
        {
            get
            {
                // Look up token name in resource, pick up header and content from there
                string key = TokenName + "Header";
                // Example: TokenName "Print" looks up "PrintHeader"; ResourceManager.GetString
                // returns null for a missing key.
                return HelpBubblesLoc.ResourceManager.GetString(key);
            }
        }

        string Content
        {
            get
            {
                // Look up token name in resource, pick up header and content from there
                string key = TokenName + "Content";
                return HelpBubblesLoc.ResourceManager.GetString(key);
            }
        }

        void OnHelpTipChanged(HelpTipBundle bundle)
        {
            if (bundle != null)
            {
                // Page numbers are updated for every bundle, whether it matches or not. TipIndex
                // is zero-based: index 0 with TipCount 3 shows page 1 of 3.
                HelpBubble.NumberofPages = bundle.TipCount;
                HelpBubble.CurrentPageNumber = bundle.TipIndex + 1;

                // String.Equals here is ordinal and case-sensitive, so "print" does not match
                // "Print".
                if (bundle.HelpTipToken.Name.Equals(TokenName))
                {
                    // Visible bubble
                    ShowHelp();
                }
            }
        }

        /// <summary>
        /// Show the bubble with the specified ID, according to the behaviour's properties
        /// </summary>
        void ShowHelp()
        {
            DCDesktop.Events.LightBoxRequest request = new DCDesktop.Events.LightBoxRequest(null);
            request.OpacityControl = AssociatedObject;
            request.DontAddLayer = true;

            EventService.GetEvent<LightboxRequestedEvent>().Publish(request);
            // The listeners are hooked after the publish, so the LightboxRequestedEvent listener
            // is added only once this behavior's own request has been sent.
            InitializeLBEventing();

            // AssociatedObject is cast with as, so a target that is not a UIElement gives a null
            // PlacementTarget.
            HelpBubble.PlacementTarget = AssociatedObject as UIElement;
            HelpBubble.BottomRowVisibility = Visibility.Visible;
            HelpBubble.BubblePlacement = BubblePlacement;
            HelpBubble.IsOpen = true;

            
        }

        private void InitializeLBEventing()
        {
            HelpBubble.Closed += HelpBubble_Closed;

            LightBoxRequestedEventTicket = EventService.GetEvent<LightboxRequestedEvent>().Subscribe(OnLightBoxRequested);
        }

        void FinalizeLBEventing()
        {
            HelpBubble.Closed -= HelpBubble_Closed;

            EventService.GetEvent<LightboxRequestedEvent>().Unsubscribe(LightBoxRequestedEventTicket);
            LightBoxRequestedEventTicket = null;
        }

        void OnLightBoxRequested(LightBoxRequest request)
        {
            // Another lightbox request ends this bubble's listening without closing the bubble or
            // publishing LightboxCloseEvent.
            FinalizeLBEventing();
        }

        void HelpBubble_Closed(object sender, EventArgs e)
        {
            // Publishes a close for the lightbox requested in ShowHelp before unhooking.
            EventService.GetEvent<LightboxCloseEvent>().Publish(null);
            FinalizeLBEventing();
        }

       protected override void OnAttached()
        {
            base.OnAttached();
            // This is the one subscription that lasts for the whole attachment; OnDetaching
            // removes it with the stored ticket.
            HelpChangedEventTicket = EventService.GetEvent<CurrentHelpTipChangedEvent>().Subscribe(OnHelpTipChanged);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            EventService.GetEvent<CurrentHelpTipChangedEvent>().Unsubscribe(HelpChangedEventTicket);
            HelpChangedEventTicket = null;
        }
    }
}
