/*
 * Defines the application's routed UI commands as static singletons, each with description text, a
 * name and AppCommands as owner type. They are exposed through read-only properties, so every
 * binding refers to the same instance. A few carry default key gestures: Backspace, Ctrl with plus
 * or minus for zoom, Ctrl+0 and Ctrl+1 on both the main key row and the number pad, and Ctrl+Alt+S
 * for save as. The rest have no gesture and run only when invoked from UI or code.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace DYMO.Application.Windows.Commands
{
    public static class AppCommands
    {
        /// <summary>
        /// The first argument becomes the command's Text, which a WPF MenuItem shows as its header
        /// when none is set. The second is its Name. This command has no input gesture.
        /// </summary>
        private static readonly RoutedUICommand _addNetworkPrinterCommand = new RoutedUICommand("A command that launches a wizard to add a network printer", "AddNetworkPrinterCommand", typeof(AppCommands));
        /// <summary>
        /// Routed commands are matched to command bindings by reference, so this property must keep
        /// returning the one field instance.
        /// </summary>
        public static RoutedUICommand AddNetworkPrinterCommand { get { return _addNetworkPrinterCommand; } }

        /// <summary>
        /// Same form as the other gesture-less commands: only text, name and owner type.
        /// </summary>
        private static readonly RoutedUICommand _supportToolCommand = new RoutedUICommand("A command for launching the support tool", "SupportToolCommand", typeof(AppCommands));
        public static RoutedUICommand SupportToolCommand { get { return _supportToolCommand; } }

        /// <summary>
        /// Bound to Backspace with no modifier. The key runs this command only where a command
        /// binding for it is in scope along the routed path.
        /// </summary>
        private static readonly RoutedUICommand _backspaceCommand = new RoutedUICommand
                ("A command for the backspace key, hooks into delete command", "BackspaceCommand", typeof(AppCommands),
                new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.Back) }));
        public static RoutedUICommand BackspaceCommand { get { return _backspaceCommand; } }

        /// <summary>
        /// Two gestures so Ctrl works with both the number-pad plus key and the main-row plus key.
        /// A menu item shows the first gesture as its shortcut text.
        /// </summary>
        private static readonly RoutedUICommand _zoomInCommand = new RoutedUICommand
                ("A command for zooming in the design view", "ZoomInCommand", typeof(AppCommands),
                new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.Add, ModifierKeys.Control), new KeyGesture(Key.OemPlus, ModifierKeys.Control) }));
        public static RoutedUICommand ZoomInCommand { get { return _zoomInCommand; } }

        /// <summary>
        /// Mirrors zoom in: Ctrl with the number-pad minus key or the main-row minus key.
        /// </summary>
        private static readonly RoutedUICommand _zoomOutCommand = new RoutedUICommand
                ("A command for zooming out the design view", "ZoomOutCommand", typeof(AppCommands),
                new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.Subtract, ModifierKeys.Control), new KeyGesture(Key.OemMinus, ModifierKeys.Control) }));
        public static RoutedUICommand ZoomOutCommand { get { return _zoomOutCommand; } }

        /// <summary>
        /// D0 is the 0 on the main key row and NumPad0 the keypad 0. Both need Ctrl.
        /// </summary>
        private static readonly RoutedUICommand _zoomToFitCommand = new RoutedUICommand
        ("A command for zooming the label to fit the window",
                "ZoomToFitCommand", typeof(AppCommands),
                new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.D0, ModifierKeys.Control), new KeyGesture(Key.NumPad0, ModifierKeys.Control) }));
        public static RoutedUICommand ZoomToFitCommand { get { return _zoomToFitCommand; } }

        /// <summary>
        /// Ctrl+1 on either key row, paired the same way as zoom to fit.
        /// </summary>
        private static readonly RoutedUICommand _zoom100Command = new RoutedUICommand
                    ("A command for zooming the label to 100%", "Zoom100Command", typeof(AppCommands),
                    new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.D1, ModifierKeys.Control), new KeyGesture(Key.NumPad1, ModifierKeys.Control) }));
        public static RoutedUICommand Zoom100Command { get { return _zoom100Command; } }

        /// <summary>
        /// None of the six object-alignment commands that start here has a gesture.
        /// </summary>
        private static readonly RoutedUICommand _alignObjectsLeftCommand = new RoutedUICommand
                    ("A command for aligning the selected label objects to the left", "AlignObjectsLeftCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsLeftCommand { get { return _alignObjectsLeftCommand; } }

        private static readonly RoutedUICommand _alignObjectsCenterCommand = new RoutedUICommand
                    ("A command for aligning the selected label objects to the center", "AlignObjectsCenterCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsCenterCommand { get { return _alignObjectsCenterCommand; } }

        private static readonly RoutedUICommand _alignObjectsRightCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the right", "AlignObjectsRightCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsRightCommand { get { return _alignObjectsRightCommand; } }

        private static readonly RoutedUICommand _alignObjectsTopCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the top", "AlignObjectsTopCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsTopCommand { get { return _alignObjectsTopCommand; } }

        private static readonly RoutedUICommand _alignObjectsMiddleCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the middle", "AlignObjectsMiddleCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsMiddleCommand { get { return _alignObjectsMiddleCommand; } }

        private static readonly RoutedUICommand _alignObjectsBottomCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the bottom", "AlignObjectsBottomCommand", typeof(AppCommands));
        public static RoutedUICommand AlignObjectsBottomCommand { get { return _alignObjectsBottomCommand; } }

        /// <summary>
        /// The six label-alignment commands, which also have no gestures, are separate instances
        /// from the object-alignment ones. Binding one does not handle the other.
        /// </summary>
        private static readonly RoutedUICommand _alignLabelLeftCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the left of the label", "AlignLabelLeftCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelLeftCommand { get { return _alignLabelLeftCommand; } }

        private static readonly RoutedUICommand _alignLabelCenterCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the center of the label", "AlignLabelCenterCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelCenterCommand { get { return _alignLabelCenterCommand; } }

        private static readonly RoutedUICommand _alignLabelRightCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the right of the label", "AlignLabelRightCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelRightCommand { get { return _alignLabelRightCommand; } }

        private static readonly RoutedUICommand _alignLabelTopCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the top of the label", "AlignLabelTopCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelTopCommand { get { return _alignLabelTopCommand; } }

        private static readonly RoutedUICommand _alignLabelMiddleCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the middle of the label", "AlignLabelMiddleCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelMiddleCommand { get { return _alignLabelMiddleCommand; } }

        private static readonly RoutedUICommand _alignLabelBottomCommand = new RoutedUICommand
        ("A command for aligning the selected label objects to the bottom of the label", "AlignLabelBottomCommand", typeof(AppCommands));
        public static RoutedUICommand AlignLabelBottomCommand { get { return _alignLabelBottomCommand; } }

        /// <summary>
        /// The four z-order commands have no gestures either.
        /// </summary>
        private static readonly RoutedUICommand _bringToFrontCommand = new RoutedUICommand
        ("A command for bringing a label object to the front", "BringToFrontCommand", typeof(AppCommands));
        public static RoutedUICommand BringToFrontCommand { get { return _bringToFrontCommand; } }

        private static readonly RoutedUICommand _bringForwardCommand = new RoutedUICommand
        ("A command for bringing a label object forward", "BringForwardCommand", typeof(AppCommands));
        public static RoutedUICommand BringForwardCommand { get { return _bringForwardCommand; } }

        private static readonly RoutedUICommand _sendBackwardCommand = new RoutedUICommand
        ("A command for sending a label object backward", "SendBackwardCommand", typeof(AppCommands));
        public static RoutedUICommand SendBackwardCommand { get { return _sendBackwardCommand; } }

        private static readonly RoutedUICommand _sendToBackCommand = new RoutedUICommand
        ("A command for sending a label object to the back", "SendToBackCommand", typeof(AppCommands));
        public static RoutedUICommand SendToBackCommand { get { return _sendToBackCommand; } }

        /// <summary>
        /// Opens nothing by itself; the window opens only where a handler is bound to this command.
        /// </summary>
        private static readonly RoutedUICommand _selectObjectsCommand = new RoutedUICommand
        ("A command for opening the select objects window", "SelectObjectsCommand", typeof(AppCommands));
        public static RoutedUICommand SelectObjectsCommand { get { return _selectObjectsCommand; } }

        /// <summary>
        /// ModifierKeys is a flags enum, so the bitwise OR means Ctrl and Alt must both be held
        /// with S.
        /// </summary>
        private static readonly RoutedUICommand _saveAsCommand = new RoutedUICommand("Save as command for files", "SaveAsCommand", typeof(AppCommands), new InputGestureCollection(new List<InputGesture>() { new KeyGesture(Key.S, ModifierKeys.Alt | ModifierKeys.Control) }));
        public static RoutedUICommand SaveAsCommand { get { return _saveAsCommand; } }

        /// <summary>
        /// The three help-tip commands that start here, one for each page, have no gestures. The
        /// extra parentheses around the text do not change the string.
        /// </summary>
        private static readonly RoutedUICommand _showNewLabelHelpTipsCommand = new RoutedUICommand(("A command for showing help tips on the new label page"), "ShowNewLabelHelpTipsCommand", typeof(AppCommands));
        public static RoutedUICommand ShowNewLabelHelpTipsCommand { get { return _showNewLabelHelpTipsCommand; } }

        private static readonly RoutedUICommand _showDesignPageHelpTipsCommand = new RoutedUICommand(("A command for showint help tips on the design page"), "ShowDesignPageHelpTipsCommand", typeof(AppCommands));
        public static RoutedUICommand ShowDesignPageHelpTipsCommand { get { return _showDesignPageHelpTipsCommand; } }

        /// <summary>
        /// The last command; like the two before it, it has a name that differs only in its page
        /// part, so each page can bind its own.
        /// </summary>
        private static readonly RoutedUICommand _showDataMappingPageHelpTipsCommand = new RoutedUICommand(("A command for showing the help tips on the data mapping page"), "ShowDataMappingPageHelpTipsCommand", typeof(AppCommands));
        public static RoutedUICommand ShowDataMappingPageHelpTipsCommand { get { return _showDataMappingPageHelpTipsCommand; } }
    }
}
