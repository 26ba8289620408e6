/*
 * Implements a button whose IsOpen flag shows and hides a drop-down panel, with the button face
 * and the panel each given as content plus an optional template. A left press on the control opens
 * it, and a second press inside its bounds closes it. It also closes on a left press anywhere else
 * in any window, on deactivation or resizing of the main window, or when its own window moves.
 * ButtonContent changes, left button releases when CloseOnContentClick is set, and CloseCommand
 * close it too. Window subscriptions are added on Loaded and removed on Unloaded, and a static
 * list of loaded instances lets one class handler reach all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.MVVM;

namespace DYMO.Application.Windows.Controls
{
    public partial class DropDownButton : UserControl
    {
        public static readonly DependencyProperty ButtonContentProperty =
            DependencyProperty.Register(
            nameof(ButtonContent),
            typeof(object),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(null, OnButtonContentChanged));

        public object ButtonContent {
            get { return GetValue(ButtonContentProperty); }
            set { SetValue(ButtonContentProperty, value); }
        }

        /// <summary>
        /// Writes IsOpen directly, so any change of ButtonContent closes the panel while the flag
        /// is true, which is its default.
        /// </summary>
        private static void OnButtonContentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if ((obj as DropDownButton).CloseOnButtonContentChanged)
                (obj as DropDownButton).SetValue(IsOpenProperty, false);
        }

        public static readonly DependencyProperty CloseOnButtonContentChangedProperty =
            DependencyProperty.Register(
            nameof(CloseOnButtonContentChanged),
            typeof(bool),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(true));

        public bool CloseOnButtonContentChanged {
            get { return (bool)GetValue(CloseOnButtonContentChangedProperty); }
            set { SetValue(CloseOnButtonContentChangedProperty, value); }
        }


        public static readonly DependencyProperty ButtonContentTemplateProperty =
            DependencyProperty.Register(
            nameof(ButtonContentTemplate),
            typeof(DataTemplate),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(null));

        public DataTemplate ButtonContentTemplate {
            get { return (DataTemplate)GetValue(ButtonContentTemplateProperty); }
            set { SetValue(ButtonContentTemplateProperty, value); }
        }


        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register(
            nameof(CornerRadius),
            typeof(CornerRadius),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(new CornerRadius(0)));


        public CornerRadius CornerRadius {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(
            nameof(IsOpen),
            typeof(bool),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(false, OnDropDownOpenChanged));

        /// <summary>
        /// Static, so one subscriber hears every instance. The sender is the instance whose IsOpen
        /// changed, and the event fires on opening and closing alike.
        /// </summary>
        public static event EventHandler DropDownOpenChanged;

        private static void OnDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            DropDownOpenChanged?.Invoke(d, EventArgs.Empty);
        }

        public bool IsOpen {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(
            nameof(DropDownContent),
            typeof(object),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(null));

        public object DropDownContent {
            get { return GetValue(DropDownContentProperty); }
            set { SetValue(DropDownContentProperty, value); }
        }

        public static readonly DependencyProperty DropDownContentTemplateProperty =
            DependencyProperty.Register(
            nameof(DropDownContentTemplate),
            typeof(DataTemplate),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(null));

        public DataTemplate DropDownContentTemplate {
            get { return (DataTemplate)GetValue(DropDownContentTemplateProperty); }
            set { SetValue(DropDownContentTemplateProperty, value); }
        }



        /// <summary>
        /// Defaults to opening below the button.
        /// </summary>
        public static readonly DependencyProperty DropDownPlacementProperty =
            DependencyProperty.Register(
            nameof(DropDownPlacement),
            typeof(PlacementMode),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(PlacementMode.Bottom)
            );

        public PlacementMode DropDownPlacement {
            get { return (PlacementMode)GetValue(DropDownPlacementProperty); }
            set { SetValue(DropDownPlacementProperty, value); }
        }

        public static readonly DependencyProperty CloseOnContentClickProperty =
DependencyProperty.Register(
nameof(CloseOnContentClick),
typeof(bool),
typeof(DropDownButton),
new FrameworkPropertyMetadata(false)
);

        public bool CloseOnContentClick {
            get { return (bool)GetValue(CloseOnContentClickProperty); }
            set { SetValue(CloseOnContentClickProperty, value); }
        }

        /// <summary>
        /// Width bounds for the panel. The defaults, zero and double.MaxValue, impose no limit.
        /// </summary>
        public static readonly DependencyProperty MinDropDownWidthProperty =
            DependencyProperty.Register(
            nameof(MinDropDownWidth),
            typeof(double),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(0.0));

        public double MinDropDownWidth {
            get { return (double)GetValue(MinDropDownWidthProperty); }
            set { SetValue(MinDropDownWidthProperty, value); }
        }

        public static readonly DependencyProperty MaxDropDownWidthProperty =
            DependencyProperty.Register(
            nameof(MaxDropDownWidth),
            typeof(double),
            typeof(DropDownButton),
            new FrameworkPropertyMetadata(double.MaxValue));


        public double MaxDropDownWidth {
            get { return (double)GetValue(MaxDropDownWidthProperty); }
            set { SetValue(MaxDropDownWidthProperty, value); }
        }

        static DropDownButton()
        {
            // Gives this control a one-unit border unless one is set. The class handler below
            // iterates a copy of the loaded list, so an instance added or removed while it runs
            // does not break the loop.
            BorderThicknessProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(new Thickness(1)));
            // A class handler on Window means any left press in any window reaches
            // OnGlobalPreviewMouseLeftButtonDown of each loaded instance. It is registered once.
            EventManager.RegisterClassHandler(typeof(Window), UIElement.PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)((s, e) => _loadedButtons.ToList().ForEach(b => b.OnGlobalPreviewMouseLeftButtonDown(s, e))));
        }

        // The loaded instances; window events reach an instance only while it is loaded, so a
        // discarded one is not kept alive.
        private static readonly List<DropDownButton> _loadedButtons = new List<DropDownButton>();
        /// <summary>
        /// The window that held the control when it loaded. It is kept so that Unloaded detaches
        /// from the same window it attached to.
        /// </summary>
        private Window _window;

        public DropDownButton()
        {
            InitializeComponent();

            PreviewMouseLeftButtonDown += DropDownButton_PreviewMouseLeftButtonDown;

            Loaded += DropDownButton_Loaded;
            Unloaded += DropDownButton_Unloaded;
        }

        /// <summary>
        /// Created on first read and reused afterwards, so every binding to CloseCommand sees one
        /// command object.
        /// </summary>
        private DelegateCommand _closeCommand;
        public System.Windows.Input.ICommand CloseCommand {
            get {
                return _closeCommand ?? (
            _closeCommand =
                new DelegateCommand(Close));
            }
        }

        private void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// When CloseOnContentClick is false, which is the default, a release here leaves the panel
        /// open.
        /// </summary>
        private void Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.CloseOnContentClick)
                this.SetValue(IsOpenProperty, false);
        }



        /// <summary>
        /// Loaded can fire more than once, adding the same handlers each time. They stay balanced
        /// only because each Unloaded removes one set.
        /// </summary>
        private void DropDownButton_Loaded(object sender, RoutedEventArgs e)
        {
            _loadedButtons.Add(this);
            // Application.Current.MainWindow must already exist when this control is loaded.
            // Deactivating or resizing the main window closes the panel.
            System.Windows.Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
            System.Windows.Application.Current.MainWindow.SizeChanged += MainWindow_SizeChanged;
            // Window.GetWindow returns null when the control is not inside a Window, and then no
            // move tracking is set up.
            _window = Window.GetWindow(this);
            if (_window != null) {
                _window.LocationChanged += Window_LocationChanged;
            }
        }

        private void DropDownButton_Unloaded(object sender, RoutedEventArgs e)
        {
            _loadedButtons.Remove(this);
            System.Windows.Application.Current.MainWindow.Deactivated -= MainWindow_Deactivated;
            System.Windows.Application.Current.MainWindow.SizeChanged -= MainWindow_SizeChanged;
            if (_window != null) {
                _window.LocationChanged -= Window_LocationChanged;
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            this.SetValue(IsOpenProperty, false);
        }

        /// <summary>
        /// This runs after the Window class handler, because the preview event tunnels down from
        /// the window. On a closed button, the class handler sees the pointer over the control and
        /// does nothing, and then this handler opens it. On an open button, a press inside its
        /// bounds passes the class handler and is closed here. A press that reaches this handler
        /// from outside the control's own rectangle leaves it open.
        /// </summary>
        private void DropDownButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsOpen)
                this.SetValue(IsOpenProperty, true);
            else {
                Point mousePosition = e.GetPosition(this);
                Rect mouseDownArea = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
                if (mouseDownArea.Contains(mousePosition))
                    this.SetValue(IsOpenProperty, false);
            }
        }

        /// <summary>
        /// Closes the panel unless the pointer is over this control. Every loaded instance runs this
        /// on each press.
        /// </summary>
        private void OnGlobalPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsMouseOver is also true over child elements, so a press anywhere inside this
            // control is left to the control's own handler.
            if (!IsMouseOver)
                this.SetValue(IsOpenProperty, false);
        }

        /// <summary>
        /// Fires for the main window only, even when this control sits in another window.
        /// </summary>
        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            this.SetValue(IsOpenProperty, false);
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetValue(IsOpenProperty, false);
        }

    }
}
