/*
 * Supplies WPF attached properties that add behaviors to text boxes. They can run a bound command
 * on Enter, on focus loss or on a text change, focus the box and select all its text on demand or
 * when it becomes visible, and filter key presses to digits or to a given key list. Each
 * property's change callback wires or unwires a handler on the target, so setting a property to
 * null or false switches its behavior off. Enter and the digits-only filter go through weak event
 * managers with one shared listener that routes events back via ReceiveWeakEvent; the other
 * behaviors subscribe directly with static handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using DYMO.Controls.Windows.WeakReferences;
using DYMO.Controls.Windows.WeakReferences.ControlManagers;

namespace DYMO.Controls.Windows.Behaviors
{
    /// <summary>
    /// These property api work with TextBox to enhance its behaviors
    /// </summary>
    public class TextBoxProperties : IWeakEventListener
    {

        /// <summary>
        /// Setting a command subscribes the shared listener to the box's KeyDown through the weak
        /// event manager, and clearing it unsubscribes.
        /// </summary>
        public static readonly DependencyProperty EnterPressedCommandProperty = DependencyProperty.RegisterAttached("EnterPressedCommand", typeof(ICommand), typeof(TextBoxProperties), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnEnterPressedCommandChanged)));

        public static ICommand GetEnterPressedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(EnterPressedCommandProperty);
        }

        public static void SetEnterPressedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(EnterPressedCommandProperty, value);
        }

        /// <summary>
        /// This value is passed to both CanExecute and Execute of the Enter command. It has no
        /// change callback and is read fresh at each key press.
        /// </summary>
        public static readonly DependencyProperty EnterPressedCommandParameterProperty = DependencyProperty.RegisterAttached("EnterPressedCommandParameter", typeof(object), typeof(TextBoxProperties));

        #region EnterPressedCommand
        /// <summary>
        /// The key handler looks up the current command at each press instead of using the value
        /// passed here, so replacing the command takes effect without further wiring.
        /// </summary>
        private static void OnEnterPressedCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tb = obj as TextBox;
            if (args.NewValue != null)
            {
                KeyDownEventManager.AddListener(tb, Instance);
            }
            else
            {
                KeyDownEventManager.RemoveListener(tb, Instance);
            }
        }

        /// <summary>
        /// Reached through ReceiveWeakEvent. Any key other than Return (the same enum value as
        /// Key.Enter) is ignored, and the command runs only when CanExecute allows it for the
        /// current parameter.
        /// </summary>
        private static void tb_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var tb = sender as TextBox;
                var command = GetEnterPressedCommand(tb);
                if (command.CanExecute(GetEnterPressedCommandParameter(tb)))
                {
                    command.Execute(GetEnterPressedCommandParameter(tb));
                }
            }
        }

        public static object GetEnterPressedCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(EnterPressedCommandParameterProperty);
        }

        public static void SetEnterPressedCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(EnterPressedCommandParameterProperty, value);
        }

        #endregion

        /// <summary>
        /// Unlike the Enter command, focus loss is wired with a direct static handler rather than
        /// the weak listener.
        /// </summary>
        public static readonly DependencyProperty LostFocusCommandProperty = DependencyProperty.RegisterAttached("LostFocusCommand", typeof(ICommand), typeof(TextBoxProperties), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnLostFocusCommandChanged)));

        public static ICommand GetLostFocusCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(LostFocusCommandProperty);
        }

        public static void SetLostFocusCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(LostFocusCommandProperty, value);
        }

        public static readonly DependencyProperty LostFocusCommandParameterProperty = DependencyProperty.RegisterAttached("LostFocusCommandParameter", typeof(object), typeof(TextBoxProperties));

        #region LostFocusCommand
        /// <summary>
        /// The handler is removed on every change and added again while a command is set, so the
        /// command runs once on each focus loss, and not at all once it is cleared.
        /// </summary>
        private static void OnLostFocusCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as TextBox).LostFocus -= new RoutedEventHandler(TextBox_LostFocus);
            if (args.NewValue != null)
                (obj as TextBox).LostFocus += new RoutedEventHandler(TextBox_LostFocus);
        }

        /// <summary>
        /// The command is looked up again on each focus loss so the latest value is used, and
        /// CanExecute guards Execute with the same parameter.
        /// </summary>
        private static void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            var command = GetLostFocusCommand(tb);
            if (command.CanExecute(GetLostFocusCommandParameter(tb)))
            {
                command.Execute(GetLostFocusCommandParameter(tb));
            }
        }

        public static object GetLostFocusCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(LostFocusCommandParameterProperty);
        }

        public static void SetLostFocusCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(LostFocusCommandParameterProperty, value);
        }
        #endregion

        /// <summary>
        /// The text-changed command receives the box's current Text as its parameter, so there is
        /// no separate parameter property for it.
        /// </summary>
        public static readonly DependencyProperty TextChangedCommandProperty = DependencyProperty.RegisterAttached("TextChangedCommand", typeof(ICommand), typeof(TextBoxProperties), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnTextChangedCommandChanged)));

        public static ICommand GetTextChangedCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(TextChangedCommandProperty);
        }

        public static void SetTextChangedCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(TextChangedCommandProperty, value);
        }

        #region TextChangedCommand
        /// <summary>
        /// The handler is added or removed based on the property's current value; it is removed
        /// before it is added, so a command replacing another still runs once. Removing a
        /// handler that was never added has no effect.
        /// </summary>
        private static void OnTextChangedCommandChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tb = obj as TextBox;
            if (GetTextChangedCommand(tb) != null)
            {
                tb.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
                tb.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            }
            else
            {
                tb.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
            }
        }

        /// <summary>
        /// Runs after every change to Text, including changes made from code. Both CanExecute and
        /// Execute receive the text as it is after the change.
        /// </summary>
        private static void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;

            var command = GetTextChangedCommand(tb);
            if (command.CanExecute(tb.Text))
            {
                command.Execute(tb.Text);
            }
        }
        #endregion

        /// <summary>
        /// Setting IsFocused to true moves keyboard focus into the box and selects all its text,
        /// and setting it to false does nothing. The callback fires only when the value changes, so
        /// the value must go back to false before another true can refocus the box.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty = DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(TextBoxProperties), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsFocusedChanged)));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        #region IsFocused
        private static void OnIsFocusedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tb = obj as TextBox;
            if ((bool)args.NewValue)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }
        #endregion

        /// <summary>
        /// When true, every later change to visible focuses the box and selects its text, and
        /// visibility changes are ignored while it is false.
        /// </summary>
        public static readonly DependencyProperty FocusOnVisibleProperty = DependencyProperty.RegisterAttached("FocusOnVisible", typeof(bool), typeof(TextBoxProperties), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnFocusOnVisibleChanged)));

        public static bool GetFocusOnVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(FocusOnVisibleProperty);
        }

        public static void SetFocusOnVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(FocusOnVisibleProperty, value);
        }

        #region FocusOnVisible
        /// <summary>
        /// This is the only callback here that checks its target type; it throws when the property
        /// is set on anything but a TextBox.
        /// </summary>
        private static void OnFocusOnVisibleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tb = obj as TextBox;
            if (tb == null)
            {
                throw new Exception("FocusOnVisible can only be attached to type TextBox");
            }

            if ((bool)args.NewValue)
            {
                tb.IsVisibleChanged += new DependencyPropertyChangedEventHandler(tb_IsVisibleChanged);
            }
            else
            {
                tb.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(tb_IsVisibleChanged);
            }
        }

        /// <summary>
        /// IsVisible turns true only when the box and all its ancestors are shown, so this also
        /// fires when a hidden parent panel or window appears.
        /// </summary>
        private static void tb_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                var tb = sender as TextBox;
                tb.Focus();
                tb.SelectAll();
            }
        }
        #endregion FocusOnVisible

        /// <summary>
        /// When true, the shared weak listener filters PreviewKeyDown so that only digits, the
        /// decimal point, Backspace and Enter reach the box.
        /// </summary>
        public static readonly DependencyProperty AllowNumbersOnlyProperty = DependencyProperty.RegisterAttached("AllowNumbersOnly", typeof(bool), typeof(TextBoxProperties), new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnAllowNumbersChanged)));

        public static bool GetAllowNumbersOnly(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowNumbersOnlyProperty);
        }

        public static void SetAllowNumbersOnly(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowNumbersOnlyProperty, value);
        }

        #region AllowNumbersOnly

        private static void OnAllowNumbersChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var tb = obj as TextBox;
            if ((bool)args.NewValue)
            {
                PreviewKeyDownEventManager.AddListener(tb, Instance);
            }
            else
            {
                PreviewKeyDownEventManager.RemoveListener(tb, Instance);
            }
        }

        /// <summary>
        /// Setting Handled in the preview phase keeps the box from acting on the key, so letters,
        /// Tab, arrow keys and Delete are refused. The list covers both top-row and keypad digits
        /// and both period keys.
        /// </summary>
        private static void tb_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(new List<Key>
            { 
                Key.D0, Key.D1, Key.D2, Key.D3, Key.D4, 
                Key.D5, Key.D6, Key.D7, Key.D8, Key.D9,
                Key.Decimal,Key.NumPad0, Key.NumPad1, Key.NumPad2, Key.NumPad3, Key.NumPad4,
                Key.NumPad5, Key.NumPad6, Key.NumPad7, Key.NumPad8, Key.NumPad9, Key.Back,  Key.Return, Key.Return, Key.OemPeriod
            }).Contains(e.Key))
            {
                e.Handled = true;
            }
        }
        #endregion


        /// <summary>
        /// ValidKeys extends the digits filter to any key list and works on any Control,
        /// subscribing directly rather than through the weak listener.
        /// </summary>
        public static readonly DependencyProperty ValidKeysProperty = DependencyProperty.RegisterAttached("ValidKeys", typeof(List<Key>), typeof(TextBoxProperties), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnValidKeysChanged)));

        public static List<Key> GetValidKeys(DependencyObject obj)
        {
            return (List<Key>)obj.GetValue(ValidKeysProperty);
        }

        public static void SetValidKeys(DependencyObject obj, List<Key> value)
        {
            obj.SetValue(ValidKeysProperty, value);
        }

        #region ValidKeys
        /// <summary>
        /// A null or empty list unsubscribes, so an empty list lets every key through rather than
        /// blocking all keys. The handler is removed before it is added, so a replaced list never
        /// leaves two subscriptions.
        /// </summary>
        private static void OnValidKeysChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var validKeys = GetValidKeys(obj);

            var target = obj as Control;
            if ((validKeys != null) && (validKeys.Count > 0))
            {
                target.PreviewKeyDown -= new KeyEventHandler(validKeys_PreviewKeyDown);
                target.PreviewKeyDown += new KeyEventHandler(validKeys_PreviewKeyDown);
            }
            else
            {
                target.PreviewKeyDown -= new KeyEventHandler(validKeys_PreviewKeyDown);
            }
        }

        /// <summary>
        /// The list is read at each key press. For example, with the list [Return, Escape],
        /// pressing A is marked handled and dropped, while Return passes through.
        /// </summary>
        private static void validKeys_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var validKeys = GetValidKeys(sender as Control);
            e.Handled = !validKeys.Contains(e.Key);
        }
        #endregion ValidKeys

        /// <summary>
        /// Entry point for the weak event managers: the manager type identifies which event arrived
        /// and selects the matching static handler. It returns true for every call, including
        /// manager types it does not recognize.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            var result = true;
            if (managerType == typeof(PreviewKeyDownEventManager))
            {
                tb_PreviewKeyDown(sender, e as KeyEventArgs);
                result = true;
            }
            else if (managerType == typeof(KeyDownEventManager))
            {
                tb_KeyDown(sender, e as KeyEventArgs);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// One listener is shared by all text boxes and created on first use. Weak event managers
        /// hold listeners only weakly, so this static field is what keeps it alive.
        /// </summary>
        private static TextBoxProperties _instance;
        private static TextBoxProperties Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new TextBoxProperties();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The constructor is private, so Instance is the only way to obtain a listener.
        /// </summary>
        private TextBoxProperties()
        {
        }
    }
}
