/*
 * Holds an integer Value kept between MinValue and MaxValue, which the decrement and increment
 * buttons move by Delta. Clamping happens only in the Value change callback. Changing MinValue or
 * MaxValue therefore leaves an out-of-range Value as it is until Value changes again.
 */
using System.Windows;
using System.Windows.Controls;

namespace DYMO.Application.Windows.Controls
{
    /// <summary>
    /// Interaction logic for DYMOStepperControl.xaml
    /// </summary>
    public partial class DYMOStepperControl : UserControl
    {
        public static readonly DependencyProperty MinValueProperty =
DependencyProperty.Register("MinValue", typeof(int), typeof(DYMOStepperControl), new FrameworkPropertyMetadata(0));

        public int MinValue {
            get { return (int)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        public static readonly DependencyProperty MaxValueProperty =
DependencyProperty.Register("MaxValue", typeof(int), typeof(DYMOStepperControl), new FrameworkPropertyMetadata(int.MaxValue));

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
DependencyProperty.Register("Value", typeof(int), typeof(DYMOStepperControl), new FrameworkPropertyMetadata(0, 
   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));  
     
        /// <summary>
        /// Assigning the clamped value re-enters this callback once, and that second pass finds the
        /// value in range and stops. Example: with MinValue 0 and MaxValue 10, a Value set to 12 is
        /// stored as 10.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args) {
            if ((d as DYMOStepperControl).Value < (d as DYMOStepperControl).MinValue) {
                (d as DYMOStepperControl).Value = (d as DYMOStepperControl).MinValue;
                return;
            }
            if ((d as DYMOStepperControl).Value > (d as DYMOStepperControl).MaxValue)
                (d as DYMOStepperControl).Value = (d as DYMOStepperControl).MaxValue;
        }
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty DeltaProperty =
DependencyProperty.Register("Delta", typeof(int), typeof(DYMOStepperControl), new FrameworkPropertyMetadata(1));

        public int Delta {
            get { return (int)GetValue(DeltaProperty); }
            set { SetValue(DeltaProperty, value); }
        }   

        public DYMOStepperControl()
        {
            InitializeComponent();

            // The buttons exist only after InitializeComponent, so the handlers must be attached
            // after it.
            btnDecrement.Click += BtnDecrement_Click;
            btnIncrement.Click += BtnIncrement_Click;
        }

        private void BtnIncrement_Click(object sender, RoutedEventArgs e)
        {
            // Example: Value 9, Delta 5 and MaxValue 10 give 14, which the callback clamps to 10.
            Value = Value + Delta;
        }

        private void BtnDecrement_Click(object sender, RoutedEventArgs e)
        {
            Value = Value - Delta;
        }
    }
}
