/*
 * Declares a user control's bindable state: a checked flag and one image for each state. This code
 * only registers and stores these values, and InitializeComponent loads the control's content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Interaction logic for DYMOImageToggle.xaml
    /// </summary>
    public partial class DYMOImageToggle : UserControl
    {
        /// <summary>
        /// BindsTwoWayByDefault makes a plain binding write the toggled value back to its source
        /// without Mode being set.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
 DependencyProperty.Register(
     nameof(IsChecked),
     typeof(bool),
     typeof(DYMOImageToggle),
     new FrameworkPropertyMetadata(
         false,
         FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsChecked {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Both images default to null, and no callback runs when either one changes.
        /// </summary>
        public static readonly DependencyProperty CheckedImageProperty =
            DependencyProperty.Register(
            nameof(CheckedImage),
            typeof(ImageSource),
            typeof(DYMOImageToggle),
            new FrameworkPropertyMetadata(null));

        public ImageSource CheckedImage {
            get { return (ImageSource)GetValue(CheckedImageProperty); }
            set { SetValue(CheckedImageProperty, value); }
        }

        public static readonly DependencyProperty UncheckedImageProperty =
            DependencyProperty.Register(
            nameof(UncheckedImage),
            typeof(ImageSource),
            typeof(DYMOImageToggle),
            new FrameworkPropertyMetadata(null));

        public ImageSource UncheckedImage {
            get { return (ImageSource)GetValue(UncheckedImageProperty); }
            set { SetValue(UncheckedImageProperty, value); }
        }

        public DYMOImageToggle()
        {
            InitializeComponent();
        }
    }
}
