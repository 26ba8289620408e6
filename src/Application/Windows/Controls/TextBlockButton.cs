/*
 * Makes a text block act as a button: pressing the left button captures the mouse, and on release
 * Command runs with CommandParameter only if the pointer is still inside the block and CanExecute
 * allows it. Capture is released on each button-up, so releasing outside the block cancels the
 * press.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DYMO.Application.Windows.Controls
{
	public class TextBlockButton : TextBlock
	{
		public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(TextBlockButton), new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(TextBlockButton), new FrameworkPropertyMetadata(null));

		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		public object CommandParameter
		{
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public TextBlockButton()
		{
			this.PreviewMouseLeftButtonDown += TextBlockButton_PreviewMouseLeftButtonDown;
			this.MouseLeftButtonUp += TextBlockButton_MouseLeftButtonUp;
		}

		private void TextBlockButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Capture makes the button-up arrive here even when the pointer has left the block.
			this.CaptureMouse();
		}

		private void TextBlockButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var point = e.GetPosition(this);
			// Bounds in the block's own coordinates, e.g. an 80 by 20 block released at (90,5) is
			// outside, so nothing runs.
			var rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
			if (rect.Contains(point))
			{
				if (this.Command != null && this.Command.CanExecute(this.CommandParameter))
					this.Command.Execute(this.CommandParameter);
			}
			this.ReleaseMouseCapture();
		}
	}
}
