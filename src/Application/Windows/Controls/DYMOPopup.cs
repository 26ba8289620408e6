using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace DYMO.Application.Windows.Controls {
    /// <summary>
    /// Popup that closes on a left press outside it in any window, and when the main window is
    /// deactivated or moved.
    /// </summary>
    public class DYMOPopup : Popup {
        // The open popups, to which the one class handler below hands each press.
        private static readonly List<DYMOPopup> _openPopups = new List<DYMOPopup>();

        /// <summary>
        /// One class handler serves the whole process; a popup is reached only while it is in
        /// _openPopups.
        /// </summary>
        static DYMOPopup() {
            // Register for the PreviewMouseLeftButtonDown event of all window instances.
            EventManager.RegisterClassHandler(typeof(Window), Window.PreviewMouseLeftButtonDownEvent,
            new MouseButtonEventHandler((s, e) => _openPopups.ToList().ForEach(p => p.OnGlobalPreviewMouseLeftButtonDown(s, e))));
        }

        // The window events are followed only while the popup is open, so a closed popup is not
        // kept alive by them.
        protected override void OnOpened(EventArgs e) {
            base.OnOpened(e);
            _openPopups.Add(this);
            System.Windows.Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
            // Moving the main window closes the popup through the same handler.
            System.Windows.Application.Current.MainWindow.LocationChanged += MainWindow_Deactivated;
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            _openPopups.Remove(this);
            // These must mirror the subscriptions made in OnOpened.
            System.Windows.Application.Current.MainWindow.Deactivated -= MainWindow_Deactivated;
            System.Windows.Application.Current.MainWindow.LocationChanged -= MainWindow_Deactivated;
        }

        void OnGlobalPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            // If the mouse is not currently over the popup then close the popup.
            if (!IsMouseOver) {
                this.IsOpen = false;
            }
        }

        void MainWindow_Deactivated(object sender, EventArgs e)
        {
            this.IsOpen = false;
        }
    }
}
