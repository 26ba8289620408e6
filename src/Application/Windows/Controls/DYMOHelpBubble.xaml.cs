/*
 * Shows one help tip as a popup bubble beside a target element and steps through the tips held by
 * the help service. Because it derives from DYMOPopup, it closes on a left click in a window
 * outside itself and when the main window is deactivated or moved. Previous and Next rewrite the
 * service's CurrentHelpTipToken and close the bubble, and their commands report they cannot run
 * while DontShowValue is true. Changes to DontShowValue and BubblePlacement call
 * CommandManager.InvalidateRequerySuggested so command states are re-queried. BubblePlacement also
 * drives the placement callback wired in the constructor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using DYMO.Application.Windows.Resources.Localization;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.CrossPlatform.Services.ServiceImplementations;

namespace DYMO.Application.Windows.Controls {
    /// <summary>
    /// Interaction logic for DYMOHelpBubble.xaml
    /// </summary>
    public partial class DYMOHelpBubble : DYMOPopup {

        /// <summary>
        /// Resolved on the first read of HelpService and reused afterwards.
        /// </summary>
        private IHelpService _helpService;

        /// <summary>
        /// Created once and cached, so the same command instances are re-queried for CanExecute
        /// across the bubble's lifetime.
        /// </summary>
        private DelegateCommand _prevCommand;
        private DelegateCommand _nextCommand;

        public DYMOHelpBubble()
            : base() {
            InitializeComponent();
            AllowsTransparency = true;
            // The callback takes effect only once Placement is Custom, which SetPlacement sets.
            CustomPopupPlacementCallback = CustomPopupPlacement;
        }
        public event EventHandler<bool> OnDontShowChanged;
        /// <summary>
        /// Returns one offset relative to the target's top-left corner. Example: with a 100x40
        /// target and a 200x80 popup, BottomCentered gives (-50, 40), centering the popup under the
        /// target, and AboveCentered gives (-50, -80), so the popup's bottom edge meets the
        /// target's top. None, or any unlisted value, leaves (0, 0).
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacement(Size popupSize, Size targetSize, Point offset) {
            double horizontal = 0;
            double vertical = 0;
            switch (BubblePlacement) {
                case EBubblePlacement.BottomLeftAligned:
                    horizontal = 0;
                    vertical = targetSize.Height;
                    break;
                case EBubblePlacement.BottomCentered:
                    horizontal = (targetSize.Width - popupSize.Width) / 2;
                    vertical = targetSize.Height;
                    break;
                case EBubblePlacement.AboveCentered:
                    horizontal = (targetSize.Width - popupSize.Width) / 2;
                    vertical = -popupSize.Height;
                    break;
                case EBubblePlacement.RightCentered:
                    horizontal = targetSize.Width;
                    vertical = (targetSize.Height - popupSize.Height) / 2;
                    break;
            }
            CustomPopupPlacement[] ttplace = new CustomPopupPlacement[1];
            Point _point = new Point(horizontal, vertical);
            // With the horizontal primary axis, WPF shifts the popup horizontally first if it
            // would cross a screen edge.
            ttplace[0] = (new CustomPopupPlacement(_point, PopupPrimaryAxis.Horizontal));
            return ttplace;
        }

        /// <summary>
        /// Runs on each BubblePlacement change. While BubblePlacement stays at its default None,
        /// Placement keeps its previous mode and the callback is not used.
        /// </summary>
        private void SetPlacement() {
            //for enabling/disabling buttons while clicking next/previous
            CommandManager.InvalidateRequerySuggested();
            Placement = PlacementMode.Custom;
        }

        /// <summary>
        /// Every command check and tip step goes through this one lazily fetched instance.
        /// </summary>
        protected IHelpService HelpService {
            get {
                if (_helpService == null) {
                    _helpService = ServiceLocator.Instance.CreateServiceFromInterface<IHelpService>().Value;
                }
                return _helpService;
            }
        }

        /// <summary>
        /// A new command is built on each read, and no CanExecute delegate is passed.
        /// </summary>
        public ICommand CloseCommand {
            get { 
                return new DelegateCommand(OnClose);
            }
        }

        /// <summary>
        /// Closing also clears DontShowValue; if it was true, that change raises OnDontShowChanged
        /// with false.
        /// </summary>
        private void OnClose() {
            IsOpen = false;
            DontShowValue = false;
        }

        public ICommand PreviousTipCommand {
            get {
                if (_prevCommand == null) {
                    _prevCommand = new DelegateCommand(OnPrevTip, CanPrevious);
                }
                return _prevCommand;
            }
        }

        public bool CanPrevious() {
            //disable the button of this bubble (don't go back to the previous bubble)
            if (DontShowValue) {
                return false;
            }
            // If CurrentHelpToken has a previous token (from a previous tray or otherwise)
            if (HelpService.PreviousHelpTipToken != null) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Points the service at the previous token and then closes; OnNextTip performs these two
        /// steps in the opposite order.
        /// </summary>
        private void OnPrevTip() {
            HelpService.CurrentHelpTipToken = HelpService.PreviousHelpTipToken;
            OnClose();
        }

        public ICommand NextTipCommand {
            get {
                if (_nextCommand == null) {
                    _nextCommand = new DelegateCommand(OnNextTip, CanNext);
                }
                return _nextCommand;
            }
        }

        public bool CanNext() {
            // Disable the button of this bubble (don't go back to the previous bubble)
            if (DontShowValue) {
                return false;
            }
            // If CurrentHelpToken has a next token (of the next tray or the current welcome token)
            if (HelpService.NextHelpTipToken != null) {
                return true;
            }
            return false;
        }

        private void OnNextTip() {
            // Closes first, which resets DontShowValue, and only then advances the service's
            // token.
            OnClose();
            HelpService.CurrentHelpTipToken = HelpService.NextHelpTipToken;
        }

        public ICommand DontShowAgainCommand {
            get {
                return new DelegateCommand(OnDontShowAgain);
            }
        }

        /// <summary>
        /// Leaves the bubble open and DontShowValue untouched; only the service is called, with a
        /// null argument.
        /// </summary>
        private void OnDontShowAgain() {
            HelpService.DoNotShowAgain(null);
        }

        #region dependency properties

        /// <summary>
        /// Header and StringContent hold literal default text until set; DontShow defaults to the
        /// localized label from HelpBubblesLoc.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(DYMOHelpBubble), new PropertyMetadata("hello"));
        public static readonly DependencyProperty StringContentProperty = DependencyProperty.Register("StringContent", typeof(string), typeof(DYMOHelpBubble), new PropertyMetadata("content"));
        public static readonly DependencyProperty DontShowProperty = DependencyProperty.Register("DontShow", typeof(string), typeof(DYMOHelpBubble), new PropertyMetadata(HelpBubblesLoc.DontShow));
        /// <summary>
        /// The change callback for DontShowValue re-queries command states, which flips Previous
        /// and Next between enabled and disabled, and forwards the new value to OnDontShowChanged.
        /// </summary>
        public static readonly DependencyProperty DontShowValueProperty = DependencyProperty.Register("DontShowValue", typeof(bool), typeof(DYMOHelpBubble), new FrameworkPropertyMetadata(false, OnCheckedChanged));

        public static readonly DependencyProperty BottomRowVisibilityProperty = DependencyProperty.Register("BottomRowVisibility", typeof(Visibility), typeof(DYMOHelpBubble), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// NumberofPages defaults to 4 and triggers a repaint on change; CurrentPageNumber defaults
        /// to 1 and has no callback.
        /// </summary>
        public static readonly DependencyProperty NumberofPagesProperty = DependencyProperty.Register("NumberofPages", typeof(int), typeof(DYMOHelpBubble), new FrameworkPropertyMetadata(4, OnNumberOfPagesChanged));
        public static readonly DependencyProperty CurrentPageNumberProperty = DependencyProperty.Register("CurrentPageNumber", typeof(int), typeof(DYMOHelpBubble), new PropertyMetadata(1));
        /// <summary>
        /// BubblePlacement starts at None; only a change away from that value reaches
        /// OnPlacementChanged and switches the popup to custom placement.
        /// </summary>
        public static readonly DependencyProperty BubblePlacementProperty = DependencyProperty.Register("BubblePlacement", typeof(EBubblePlacement), typeof(DYMOHelpBubble), new FrameworkPropertyMetadata(EBubblePlacement.None, OnPlacementChanged));

        public string Header {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public string StringContent {
            get { return (string)GetValue(StringContentProperty); }
            set { SetValue(StringContentProperty, value); }
        }

        public string DontShow {
            get { return (string)GetValue(DontShowProperty); }
            set { SetValue(DontShowProperty, value); }
        }

        public bool DontShowValue {
            get { return (bool)GetValue(DontShowValueProperty); }
            set { SetValue(DontShowValueProperty, value); }
        }

        private static void OnCheckedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            CommandManager.InvalidateRequerySuggested();   // this is needed for command buttons to be properly enabled/disabled
            DYMOHelpBubble _helpBubble = obj as DYMOHelpBubble;
            // The event is raised only when a handler is attached, with the bubble as sender.
            if (_helpBubble != null && _helpBubble.OnDontShowChanged != null) {
                _helpBubble.OnDontShowChanged(_helpBubble, (bool)args.NewValue);
            }
        }

        public Visibility BottomRowVisibility {
            get { return (Visibility)GetValue(BottomRowVisibilityProperty); }
            set { SetValue(BottomRowVisibilityProperty, value);}
        }

        public int NumberofPages {
            get { return (int)GetValue(NumberofPagesProperty); }
            set { SetValue(NumberofPagesProperty, value); }
        }

        /// <summary>
        /// InvalidateVisual forces a new render pass, so anything drawn from the page count is
        /// refreshed.
        /// </summary>
        private static void OnNumberOfPagesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            DYMOHelpBubble _helpBubble = obj as DYMOHelpBubble;
            if (_helpBubble != null) {
                _helpBubble.InvalidateVisual();
            }
        }

        public int CurrentPageNumber {
            get { return (int)GetValue(CurrentPageNumberProperty); }
            set { SetValue(CurrentPageNumberProperty, value); }
        }

        public EBubblePlacement BubblePlacement {
            get { return (EBubblePlacement)GetValue(BubblePlacementProperty); }
            set { SetValue(BubblePlacementProperty, value); }
        }

        /// <summary>
        /// Routes a BubblePlacement change to SetPlacement on the changed instance.
        /// </summary>
        private static void OnPlacementChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
            DYMOHelpBubble _helpBubble = obj as DYMOHelpBubble;
            if (obj != null) {
                _helpBubble.SetPlacement();
            }
        }

        #endregion
    }

}
