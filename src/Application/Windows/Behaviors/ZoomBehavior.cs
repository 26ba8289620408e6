/*
 * Turns Ctrl plus the mouse wheel over the attached element into zoom steps through IZoomService.
 * Without either Ctrl key held, the wheel event passes through untouched.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace DYMO.Application.Windows.Behaviors
{
    /// <summary>
    /// Provides mouse wheel zoom
    /// </summary>
    public class ZoomBehavior : Behavior<UIElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += AssociatedObject_PreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseWheel -= AssociatedObject_PreviewMouseWheel;
        }

        private void AssociatedObject_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // Only the sign of Delta counts. A Delta of +120 or +240 gives one step In, while
                // any other value, including 0, gives one step Out.
                if (e.Delta > 0)
                {
                    ServiceLocator.Instance.CreateServiceFromInterface<IZoomService>().Value.IncrementZoom(EZoomDirection.In);
                }
                else
                {
                    ServiceLocator.Instance.CreateServiceFromInterface<IZoomService>().Value.IncrementZoom(EZoomDirection.Out);
                }

                // Marking the Preview event handled stops the bubbling MouseWheel from reaching
                // ordinary handlers such as a ScrollViewer, so the view zooms instead of
                // scrolling.
                e.Handled = true;
            }
        }
    }
}
