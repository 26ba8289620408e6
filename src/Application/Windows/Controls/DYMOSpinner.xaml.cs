/*
 * Spins a rotate transform through a full turn every second for as long as the control exists. The
 * spinner's colour is exposed as a brush that defaults to blue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Interaction logic for DYMOSpinner.xaml
    /// </summary>
    public partial class DYMOSpinner : UserControl
    {
        public static readonly DependencyProperty SpinnerBrushProperty =
DependencyProperty.Register("SpinnerBrush", typeof(Brush), typeof(DYMOSpinner), new FrameworkPropertyMetadata(Brushes.Blue));
     

        public System.Windows.Media.Brush SpinnerBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(SpinnerBrushProperty); }
            set { SetValue(SpinnerBrushProperty, value); }
        }

        public DYMOSpinner()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates rotateTransform.
            // RepeatBehavior.Forever keeps the animation running until another one replaces it.
            DoubleAnimation ani = new DoubleAnimation(0.0, 360.0, new System.Windows.Duration(System.TimeSpan.FromSeconds(1)));
            ani.RepeatBehavior = RepeatBehavior.Forever;
            rotateTransform.BeginAnimation(RotateTransform.AngleProperty, ani);
        }
    }
}
