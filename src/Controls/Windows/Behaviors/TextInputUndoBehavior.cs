/*
 * Wraps each text change of the attached input in one undo transaction. The base class's
 * StartTransaction runs on the preview event before the change and EndTransaction on the change
 * event after it, and detaching removes both handlers so the input stops recording.
 */
using DYMO.Controls.Windows.Controls;

namespace DYMO.Controls.Windows.Behaviors
{
    public class TextInputUndoBehavior : BaseUndoBehavior<DYMOTextInput>
    {
        protected override void OnAttached()
        {
            AssociatedObject.PreviewTextChanged += AssociatedObject_PreviewTextChanged;
            AssociatedObject.TextChanged += AssociatedObject_TextChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewTextChanged -= AssociatedObject_PreviewTextChanged;
            AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
        }

        private void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            EndTransaction();
        }

        private void AssociatedObject_PreviewTextChanged(object sender, TextChangedEventArgs e)
        {
            StartTransaction();
        }
    }
}
