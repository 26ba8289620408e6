/*
 * Provides a clickable image-and-text control that runs a bound ICommand itself instead of
 * deriving from Button. An empty Text collapses the text block, and the icon's Source is rebound
 * to Image or DisabledImage whenever IsEnabled or DisabledImage changes. Assigning Command
 * subscribes a stored handler to its CanExecuteChanged event. That handler sets IsEnabled from
 * CanExecute(CommandParameter), which in turn triggers the image swap. Clicks use mouse capture:
 * the mouse is captured on press, and the command runs on release only if the pointer is still
 * inside the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Interaction logic for ImageButton.xaml
    /// </summary>
    public partial class ImageButton : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ImageButton), new FrameworkPropertyMetadata(null, OnTextChanged));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        private static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = (obj as ImageButton);
            // Collapsed takes no layout space, so a null or empty Text leaves only the image.
            ctrl.txtBlock.Visibility = string.IsNullOrEmpty(ctrl.Text) ? Visibility.Collapsed : Visibility.Visible;
        }


        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageButton), new FrameworkPropertyMetadata(null));
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(ImageButton), new FrameworkPropertyMetadata(null, OnDisabledImageChanged));
        public ImageSource DisabledImage
        {
            get { return (ImageSource)GetValue(DisabledImageProperty); }
            set { SetValue(DisabledImageProperty, value); }
        }
        /// <summary>
        /// Rebinding here is needed only while disabled, but UpdateImageBinding rechecks IsEnabled
        /// itself, so calling it in either state is harmless.
        /// </summary>
        private static void OnDisabledImageChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ImageButton).UpdateImageBinding();
        }


        /// <summary>
        /// Defaults to NaN, the WPF value for an unset size, rather than zero; ImageHeight below
        /// does the same.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(ImageButton), new FrameworkPropertyMetadata(double.NaN));
        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }


        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(ImageButton), new FrameworkPropertyMetadata(double.NaN));
        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }


        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ImageButton), new FrameworkPropertyMetadata(null, OnCommandChanged));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        private static void OnCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = (obj as ImageButton);

            // The old command is detached first so that a replaced command no longer toggles this
            // control's IsEnabled.
            if (args.OldValue != null)
                (args.OldValue as ICommand).CanExecuteChanged -= ctrl._canExecuteChangedHandler;

            if (args.NewValue != null)
                (args.NewValue as ICommand).CanExecuteChanged += ctrl._canExecuteChangedHandler;
        }

        /// <summary>
        /// Held here because a routed command keeps its CanExecuteChanged handlers only weakly.
        /// </summary>
        private readonly EventHandler _canExecuteChangedHandler;

        private void ImageButton_CanExecuteChanged(object sender, EventArgs e)
        {
            // Writes IsEnabled as a local value; the change raises IsEnabledChanged, and
            // UpdateImageBinding then swaps the icon. Command is read at the time the event fires.
            SetValue(IsEnabledProperty, Command.CanExecute(CommandParameter));
        }

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ImageButton), new FrameworkPropertyMetadata(null));
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ImageButton()
        {
            // The delegate is created once and kept in the field so the same instance is used to
            // subscribe and to unsubscribe, and it lives as long as the control.
            _canExecuteChangedHandler = ImageButton_CanExecuteChanged;
            InitializeComponent();
            // The tunnelling Preview event catches the press before child elements see it, and
            // marking it handled keeps them from reacting.
            PreviewMouseLeftButtonDown += ImageButton_PreviewMouseLeftButtonDown;
            MouseLeftButtonUp += ImageButton_MouseLeftButtonUp;
            IsEnabledChanged += ImageButton_IsEnabledChanged;
        }

        private void ImageButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Capture makes the matching MouseLeftButtonUp arrive here even if the pointer has
            // moved off the control.
            CaptureMouse();
            e.Handled = true;
        }

        private void ImageButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing outside the control cancels the click; the position is tested because
            // IsMouseOver stays true while the control holds the capture. CanExecute is checked
            // again in case the command was disabled during the press.
            if(new Rect(RenderSize).Contains(e.GetPosition(this)) && Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
            
            // Runs on every release, whether or not the command ran. Example: a 100x30 control
            // released at (120,10) lies outside Rect(0,0,100,30), so only the capture is released.
            ReleaseMouseCapture();
            e.Handled = true;
        }

        private void ImageButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateImageBinding();
        }

        /// <summary>
        /// Each call replaces the previous binding. Because the code binds to the property instead
        /// of copying its value, later changes to Image or DisabledImage show up without another
        /// call.
        /// </summary>
        private void UpdateImageBinding()
        {
            if (IsEnabled)
            { 
                imgIcon.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding("Image") { Source = this });
            }
            else
            { 
                // Example: disabled with DisabledImage null falls back to Image, so the icon never
                // goes blank just because no disabled image was given.
                if(DisabledImage != null)
                    imgIcon.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding("DisabledImage") { Source = this });
                else
                    imgIcon.SetBinding(System.Windows.Controls.Image.SourceProperty, new Binding("Image") { Source = this });
            }
        }
    }
}
