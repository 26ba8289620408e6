using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace DYMO.Controls.Windows.Controls
{
    /// <summary>
    /// A number box with up and down buttons. The buttons, the Up and Down keys and a typed
    /// number (taken on Enter or when the box loses focus) change Value; PreviewValueChanged is
    /// raised just before such a change, while Value still holds the old number.
    /// </summary>
    public class NumericUpDown : UserControl
    {
        private readonly TextBox _textBox = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };

        public NumericUpDown()
        {
            var up = new RepeatButton { Content = "\u25B2", FontSize = 7 };
            var down = new RepeatButton { Content = "\u25BC", FontSize = 7 };
            up.Click += (o, a) => ChangeValue(Value + 1);
            down.Click += (o, a) => ChangeValue(Value - 1);

            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _textBox.LostFocus += (o, a) => TakeTypedValue();
            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(_textBox, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(_textBox);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDown), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var ctrl = obj as NumericUpDown;
            ctrl._textBox.Text = ((double)args.NewValue).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Raised before a change made in the control, with the old and the new value.
        /// </summary>
        public event EventHandler<RoutedPropertyChangedEventArgs<double>> PreviewValueChanged;

        private void ChangeValue(double newValue)
        {
            if (newValue != Value)
            {
                if (PreviewValueChanged != null)
                    PreviewValueChanged(this, new RoutedPropertyChangedEventArgs<double>(Value, newValue));

                Value = newValue;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
                ChangeValue(Value + 1);
            else if (e.Key == Key.Down)
                ChangeValue(Value - 1);
            else if (e.Key == Key.Enter)
                TakeTypedValue();
            else
                return;

            e.Handled = true;
        }

        /// <summary>
        /// Takes the typed number; text that is not a number is replaced by the current value.
        /// </summary>
        private void TakeTypedValue()
        {
            double typed;
            if (double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed))
                ChangeValue(typed);

            _textBox.Text = Value.ToString(CultureInfo.CurrentCulture);
        }
    }
}
