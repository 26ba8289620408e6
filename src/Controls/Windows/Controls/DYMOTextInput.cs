/*
 * Wraps a templated text box and button so that typed text is committed to the Text dependency
 * property only when the button is clicked. A click raises PreviewTextChanged, stores the box's
 * text in Text, then raises TextChanged. The Text change callback copies values back into the box,
 * so setting Text from code updates the box without raising either event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DYMO.Controls.Windows.Controls
{
    /// <summary>
    /// Interaction logic for DYMOTextInput.xaml
    /// </summary>
    public partial class DYMOTextInput
    {
        public DYMOTextInput()
        {
            InitializeComponent();

            // Both events fire on every click, even when the text is unchanged. _textBox.Text is
            // read again for the assignment, so a Preview handler that edits the box changes what
            // gets committed.
            _button.Click += (o, a) =>
                {
                    string oldValue = this.Text;
                    OnPreviewTextChanged(oldValue, _textBox.Text);
                    this.Text = _textBox.Text;
                    OnTextChanged(oldValue, _textBox.Text);
                };
        }

        #region Events

        /// <summary>
        /// Handlers receive the old and new values but cannot veto the change, because the args
        /// expose no cancel flag.
        /// </summary>
        public event EventHandler<TextChangedEventArgs> PreviewTextChanged;
        private void OnPreviewTextChanged(string oldValue, string newValue)
        {
            if (this.PreviewTextChanged != null)
            {
                TextChangedEventArgs e = new TextChangedEventArgs(oldValue, newValue);
                this.PreviewTextChanged(this, e);
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        private void OnTextChanged(string oldValue, string newValue)
        {
            if (this.TextChanged != null)
            {
                TextChangedEventArgs e = new TextChangedEventArgs(oldValue, newValue);
                this.TextChanged(this, e);
            }
        }
        #endregion

        #region Text
        public String Text
        {
            get { return (String)this.GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Overloads the instance OnTextChanged and is picked by its signature. It runs only when
        /// the stored value really changes, so the null default never reaches the box.
        /// </summary>
        private static void OnTextChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as DYMOTextInput)._textBox.Text = (string)args.NewValue;
        }

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(String), typeof(DYMOTextInput), new PropertyMetadata(OnTextChanged));

        #endregion

        #region IsMultiline

        public bool IsMultiline
        {
            get { return (Boolean)this.GetValue(IsMultilineProperty); }
            set { SetValue(IsMultilineProperty, value); }
        }

        /// <summary>
        /// Runs only on a change away from the false default, so until then the box keeps whatever
        /// AcceptsReturn its markup gave it.
        /// </summary>
        private static void OnIsMultilineChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            DYMOTextInput dymoTextInput = obj as DYMOTextInput;
            if ((bool)args.NewValue)
            {
                dymoTextInput._textBox.AcceptsReturn = true;
            }
            else
            {
                dymoTextInput._textBox.AcceptsReturn = false;
            }
        }

        public static readonly DependencyProperty IsMultilineProperty = DependencyProperty.Register("IsMultiline", typeof(Boolean), typeof(DYMOTextInput), new FrameworkPropertyMetadata(false, OnIsMultilineChanged));
        #endregion
    }

    /// <summary>
    /// Declared in this namespace, so code inside it resolves this name here rather than to the WPF
    /// type of the same name imported by a using directive.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldValue, string newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public string OldValue { get; private set; }

        public string NewValue { get; private set; }
    }
}
