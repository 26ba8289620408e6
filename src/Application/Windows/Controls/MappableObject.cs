/*
 * Base WPF border that sits over a label object and accepts dragged column names as data mappings.
 * A drop adds the mapping inside an undo transaction and publishes a DataMappingAddedEvent.
 * Holding still for half a second during a drag, or releasing the left button on the control,
 * opens a popup whose content each subclass supplies. The popup closes and the icon is rebuilt
 * when the main window moves, the application is deactivated, or the user presses the mouse in the
 * main window outside the popup. Subclasses decide through IsContentIconVisible whether a
 * placeholder icon fills the control.
 */
using DYMO.Application.Windows.MarkupExtensions;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Interfaces;
using GongSolutions.Wpf.DragDrop;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IUndoService = DYMO.CrossPlatform.Services.Interfaces.IUndoService;
using IDYMOEventService = DYMO.CrossPlatform.Services.Interfaces.IDYMOEventService;
using DataMappingAddedEvent = DYMO.CrossPlatform.Services.Events.DataMappingAddedEvent;

namespace DYMO.Application.Windows.Controls
{
    public abstract class MappableObject : System.Windows.Controls.Border, IDropTarget
    {
        /// <summary>
        /// Brush used as the background while a drag is over the control. It defaults to
        /// transparent.
        /// </summary>
        public static readonly DependencyProperty HighlightBackgroundProperty = DependencyProperty.Register("HighlightBackground", typeof(Brush), typeof(MappableObject), new FrameworkPropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// A System.Timers timer, so Elapsed is raised off the UI thread and has to be marshalled
        /// to the dispatcher.
        /// </summary>
        private Timer _hoverTimer;
        /// <summary>
        /// Drop position seen by the previous DragOver, used to tell whether the pointer has held
        /// still. DragLeave clears it.
        /// </summary>
        private Point? _lastDragPoint;
        private System.Windows.Controls.Primitives.Popup _mappingPopup;
        /// <summary>
        /// Distance the pointer may drift on each axis between DragOver calls without restarting
        /// the hover countdown.
        /// </summary>
        private const int HOVER_BUFFER = 3;
        private Border _popupBorder;

        protected abstract string GetContentIconPath();

        protected Lazy<IUndoService> UndoService
        {
            get
            {
                // Looked up through the service locator each time the property is read. The value
                // is not stored in a field.
                return ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>();
            }
        }

        public IDataMappable LabelObject { get; private set; }

        public Brush HighlightBackground
        {
            get { return (Brush)this.GetValue(HighlightBackgroundProperty); }
            set { this.SetValue(HighlightBackgroundProperty, value); }
        }

        public MappableObject(IDataMappable dataMappable)
        {
            this.LabelObject = dataMappable;
            this.BorderThickness = new Thickness(2);
            this.BorderBrush = Brushes.Blue;
            this.Background = Brushes.Transparent;
            GongSolutions.Wpf.DragDrop.DragDrop.SetIsDropTarget(this, true);
            // The control is its own drop handler, so drag events reach the explicit IDropTarget
            // members below.
            GongSolutions.Wpf.DragDrop.DragDrop.SetDropHandler(this, this);

            this._mappingPopup = new System.Windows.Controls.Primitives.Popup();
            this._mappingPopup.StaysOpen = true;
            this._mappingPopup.AllowsTransparency = true;
            this._mappingPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.Top;
            this._mappingPopup.PlacementTarget = this;
            Grid g = new Grid();
            // FindResource throws if no BorderBrush resource can be reached from this control, so
            // that resource has to exist when the constructor runs.
            this._popupBorder = new Border
            {
                Margin = new Thickness(0, 0, 8, 8),
                BorderThickness = new Thickness(1),
                BorderBrush = this.FindResource("BorderBrush") as Brush
            };

            // The shadow draws into the 8-pixel right and bottom margin of the border, and
            // AllowsTransparency keeps that area see-through.
            this._popupBorder.Effect = new System.Windows.Media.Effects.DropShadowEffect { BlurRadius = 5, Opacity = 0.4 };
            g.Children.Add(this._popupBorder);
            this._mappingPopup.Child = g;
            // The popup starts as the child. A later UpdateContent call replaces it with the icon
            // or with null.
            this.Child = this._mappingPopup;
            // Half a second of hovering in one place during a drag opens the popup, once.
            _hoverTimer = new Timer(500) { AutoReset = false };
            _hoverTimer.Elapsed += _hoverTimer_Elapsed;

            // Releasing the left button on the control opens the popup when no drag is in
            // progress.
            this.MouseLeftButtonUp += MappableObject_MouseLeftButtonUp;

            // These handlers attach to application-wide objects, so they are attached only while
            // this control is loaded, and an instance taken off the overlay is not kept alive.
            this.Loaded += MappableObject_Loaded;
            this.Unloaded += MappableObject_Unloaded;
        }

        private void MappableObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Needs Application.Current.MainWindow to be set by the time this control is loaded.
            System.Windows.Application.Current.Deactivated += Current_Deactivated;
            System.Windows.Application.Current.MainWindow.LocationChanged += MainWindow_LocationChanged;
            System.Windows.Application.Current.MainWindow.PreviewMouseLeftButtonDown += MainWindow_PreviewMouseLeftButtonDown;
        }

        private void MappableObject_Unloaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Deactivated -= Current_Deactivated;
            System.Windows.Application.Current.MainWindow.LocationChanged -= MainWindow_LocationChanged;
            System.Windows.Application.Current.MainWindow.PreviewMouseLeftButtonDown -= MainWindow_PreviewMouseLeftButtonDown;
        }

        /// <summary>
        /// The default returns null, and ShowPopup then does nothing. The subclasses build a new
        /// element on each call.
        /// </summary>
        protected virtual UIElement GetMappingPopupContent()
        {
            return null;
        }

        protected virtual bool IsContentIconVisible()
        {
            return true;
        }

        /// <summary>
        /// Shows a placeholder icon of at most 20 pixels from GetContentIconPath when the subclass
        /// reports no content. Otherwise it empties the control. In both cases the current child is
        /// replaced.
        /// </summary>
        protected void UpdateContent()
        {
            if (IsContentIconVisible())
            {
                Image img = new Image
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                img.Stretch = Stretch.Uniform;
                img.MaxWidth = 20;
                img.MaxHeight = 20;
                img.Margin = new Thickness(5);
                img.Source = new VarImageExtension { Source = GetContentIconPath() }.ProvideValue(null) as ImageSource;
                this.Child = img;
            }
            else
                this.Child = null;
        }

        private void ShowPopup()
        {
            // The content is built even when the popup is already open, and in that case the
            // result is discarded.
            UIElement content = GetMappingPopupContent();
            // Null content, as the base implementation returns, leaves the popup closed.
            if (!this._mappingPopup.IsOpen && content != null)
            {
                this._popupBorder.Child = content;
                this._mappingPopup.IsOpen = true;
            }
        }

        private void MappableObject_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.ShowPopup();
        }

        private void _hoverTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed is raised on a thread-pool thread, so the popup is opened through the UI
            // dispatcher.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ShowPopup();
            }));
        }

        private void MainWindow_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The tunnelling preview event sees any press in the main window first. It closes the
            // popup unless the pointer is over the popup's content.
            if (this._mappingPopup.IsOpen && _mappingPopup.Child != null)
            {
                if (!_mappingPopup.Child.IsMouseOver)
                {
                    this.ClearControl();
                }
            }
        }

        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            this.ClearControl();
        }

        private void Current_Deactivated(object sender, EventArgs e)
        {
            this.ClearControl();
        }

        /// <summary>
        /// Closes the popup and detaches its content so the next open can set a new child. It also
        /// removes the drag highlight and recomputes the icon.
        /// </summary>
        private void ClearControl()
        {
            this._mappingPopup.IsOpen = false;
            this._popupBorder.Child = null;
            this.Background = Brushes.Transparent;
            this.UpdateContent();
        }

        #region IDropTarget Members

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // While the popup is open, the drag is marked NotHandled so other drop targets can
            // take it. The point is still recorded.
            if (this._mappingPopup.IsOpen)
            {
                dropInfo.NotHandled = true;
                _lastDragPoint = dropInfo.DropPosition;
            }
            else
            {
                // Example: previous point (100,100) and new point (102,104). Y differs by 4, which
                // is more than 3, so the timer stops and Start below begins a fresh 500 ms wait.
                // At (102,102) the running countdown continues, because Start does not reset a
                // timer that is already enabled.
                if (_lastDragPoint.HasValue)
                {
                    double xDifference = _lastDragPoint.Value.X - dropInfo.DropPosition.X;
                    double yDifference = _lastDragPoint.Value.Y - dropInfo.DropPosition.Y;

                    // There's a fair bit of inherit sensitivity to the mouse so we need to 
                    // build some buffer into our time-out
                    if (Math.Abs(xDifference) > HOVER_BUFFER || Math.Abs(yDifference) > HOVER_BUFFER)
                    {
                        //If the mouse has moved out of our buffer range then we need to stop and reset the 
                        //timer with our new point.
                        _hoverTimer.Stop();
                    }
                }

                _hoverTimer.Start();

                // Signals a copy effect to the drag source.
                dropInfo.Effects = System.Windows.DragDropEffects.Copy;
                _lastDragPoint = dropInfo.DropPosition;
            }
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            // Stopped first so the hover countdown cannot open the popup after the drop.
            _hoverTimer.Stop();
            if (this._mappingPopup.IsOpen)
            {
                dropInfo.NotHandled = true;
            }
            else
            {
                // The mapping is added and the event is published inside one transaction from the
                // undo service. Drag data that is not a string reaches AddMapping as null.
                using (var transaction = this.UndoService.Value.CreateTransaction(true))
                {
                    this.LabelObject.AddMapping(dropInfo.Data as string);
                    ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<DataMappingAddedEvent>().Publish(this.LabelObject, null, null);
                    this.ClearControl();
                }
            }
            // Runs in both branches so the icon reflects the object's data after any drop.
            this.UpdateContent();
        }

        void IDropTarget.DragEnter(IDropInfo dropInfo)
        {
            this.Background = HighlightBackground;
        }

        void IDropTarget.DragLeave(IDropInfo dropInfo)
        {
            // Clearing _lastDragPoint means the next DragOver starts the countdown without a
            // movement check.
            this.Background = Brushes.Transparent;
            _hoverTimer.Stop();
            _lastDragPoint = null;
        }

        #endregion
    }
}
