using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace DYMO.Application.Windows.Controls {
    public class DYMOPopup : Popup {
        public DYMOPopup() {
            // Register for the PreviewMouseLeftButtonDown event of all window instances.
            EventManager.RegisterClassHandler(typeof(Window), Window.PreviewMouseLeftButtonDownEvent,
            new MouseButtonEventHandler(OnGlobalPreviewMouseLeftButtonDown));
            System.Windows.Application.Current.MainWindow.Deactivated += MainWindow_Deactivated;
            System.Windows.Application.Current.MainWindow.LocationChanged += MainWindow_Deactivated;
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
