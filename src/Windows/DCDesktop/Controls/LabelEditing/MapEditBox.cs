/*
 * Edits a label text object's formatted text as rich text. The formatted text is turned into a
 * FlowDocument with one paragraph per line: plain spans become Runs and fixed spans become
 * InlineUIContainers that hold a DataMappingElement. Every user edit rebuilds a new formatted text
 * from the document and writes it back to the label object. The flags InSetText, InTextChanged,
 * InUpdateForAutoFit and IgnoreSetText stop these two directions from re-entering each other. For
 * IPrePostTextObject labels, the container in the first paragraph is guarded against delete, cut
 * and paste. Getting focus opens an undo transaction, losing focus commits it, and a current-row
 * change rolls it back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Documents;
using System.ComponentModel.Design;
using System.ComponentModel;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI.Windows;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Services.Events;
using GongSolutions.Wpf.DragDrop;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;

namespace DYMO.Windows.DCDesktop.Controls.LabelEditing
{
    public class MapEditBox : RichTextBox, IDisposable, IDropTarget
    {
        #region Fields and Properties

        //data formats
        public const string DATA_MAPPING_SPAN = "MappingSpan";
        /// <summary>
        /// Format name for the container itself. OnCopying stores it next to the span.
        /// </summary>
        public const string DATA_MAPPING_INLINE = "MappingInline";
        /// <summary>
        /// Also compared with LabelObjectContentChangedEventArgs.PropertyName, so it must match the
        /// name the label object reports when its formatted text is replaced.
        /// </summary>
        public const string DATA_FORMATTED_TEXT = "FormattedText";


        /// <summary>
        /// Both services are resolved through the service locator on first use and then cached for
        /// the life of the control.
        /// </summary>
        private IUndoService _undoService;
        private IDYMOEventService _eventService;
        private IUndoService UndoService
        {
            get
            {
                if (_undoService == null)
                {
                    _undoService = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value;
                }
                return _undoService;
            }
        }

        private IDYMOEventService EventService
        {
            get
            {
                if (_eventService == null)
                {
                    _eventService = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value;
                }
                return _eventService;
            }
        }

        /// <summary>
        /// Backing field for FormattedText. MapEditBox_TextChanged writes it directly so that the
        /// setter's SetText rebuild does not run while the user is typing.
        /// </summary>
        DYMOFormattedText _formattedText = null;
       

        /// <summary>
        /// Its change callback moves the event handlers from the old label object to the new one
        /// and loads the new object's formatted text into the document.
        /// </summary>
        public static readonly DependencyProperty LabelObjectProperty =
            DependencyProperty.Register("LabelObject", typeof(ITextObject), typeof(MapEditBox),
            new PropertyMetadata(null, OnLabelObjectChanged));


        /// <summary>
        /// When true, every mapping span shows its column name. When false, only mapping spans with
        /// empty text fall back to the column name (see CreateMappedInline).
        /// </summary>
        public static readonly DependencyProperty ShowColumnNamesForMappingProperty =
            DependencyProperty.Register("ShowColumnNamesForMapping", typeof(bool), typeof(MapEditBox),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// When false, DontAllowSomeEnters swallows Return, so the text stays one paragraph.
        /// </summary>
        public static readonly DependencyProperty AllowNewLinesProperty =
            DependencyProperty.Register("AllowNewLines", typeof(bool), typeof(MapEditBox),
            new FrameworkPropertyMetadata(true));

        /// <summary>
        /// A change reruns the size handler, which picks between the control's width and the fixed
        /// wide page width.
        /// </summary>
        public static readonly DependencyProperty AllowWrappingProperty =
            DependencyProperty.Register("AllowWrapping", typeof(bool), typeof(MapEditBox),
            new FrameworkPropertyMetadata(false, OnAllowWrappingChanged));
        #endregion

        #region Constructor
        public MapEditBox()
        {

            // Runs before the handlers are attached. Its call to MapEditBox_SizeChanged therefore
            // only sets the page width, because FormattedText is still null here.
            InitializeMapEditBox();

            ConfigureDragDrop();
            this.PreviewKeyDown += MapEditBox_PreviewKeyDown;

            this.Loaded += MapEditBox_Loaded;

            this.LostFocus += MapEditBox_LostFocus;
            this.GotFocus += MapEditBox_GotFocus;

            this.TextChanged += MapEditBox_TextChanged;
            this.PreviewMouseMove += MapEditBox_PreviewMouseMove;
            this.PreviewMouseLeftButtonDown += MapEditBox_PreviewMouseLeftButtonDown;
            this.SizeChanged += MapEditBox_SizeChanged;

            // Registered for all commands, so cut and paste can be refused whenever the selection
            // covers the guarded container.
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewExecute);

            //Setup style for no paragraph margins, self churn
            Style s = new Style(typeof(Paragraph));
            // Added to Resources keyed by the Paragraph type, so it serves as the implicit style
            // and the paragraphs built in SetText get zero margins as well.
            Setter se = new Setter(Block.MarginProperty, new Thickness(0));
            s.Setters.Add(se);
            this.Resources.Add(typeof(Paragraph), s);

            this.Padding = new Thickness(0);

            // The pasting handler reduces every paste to plain text. The copying handler adds
            // mapping data for containers in the selection.
            DataObject.AddPastingHandler(this, OnPasting);
            DataObject.AddCopyingHandler(this, OnCopying);


            // A current-row change rolls back the open transaction and drops the edit session
            // through ForceCloseMe.
            EventService.GetEvent<CurrentRowChangedEvent>()
                .Subscribe(a => this.ForceCloseMe());

        }

        /// <summary>
        /// If the data offers DataFormats.Text, only that format is applied, so formatting and
        /// embedded elements from a rich clipboard are dropped. If text is not offered, for example
        /// with an image-only clipboard, the paste is cancelled.
        /// </summary>
        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            var fs = e.DataObject.GetFormats();
            if (fs.Contains(DataFormats.Text))
            {
                e.FormatToApply = DataFormats.Text;               
            }
            else
            {
                e.CancelCommand();
                e.Handled = true;
            }
        }

        #endregion

        #region Construction Helpers
        /// <summary>
        /// Called from the constructor and at the start of every SetText. SetText then replaces
        /// Document, so CreateFlowDocument repeats these document settings on the new one. The
        /// context menu is rebuilt on each call.
        /// </summary>
        private void InitializeMapEditBox()
        {
            Clear();
            Document.AllowDrop = true;
            Document.PagePadding = new Thickness(0);
            Document.LineStackingStrategy = LineStackingStrategy.MaxHeight;
            Document.TextAlignment = TextAlignment.Left;
            MapEditBox_SizeChanged(null, null);
            AcceptsReturn = true;
            IsUndoEnabled = true;

            //setup the context menu

            ContextMenu contextMenu = new ContextMenu();

            // Only the Cut item carries its own binding, so CanCut can grey it out over the
            // guarded container. Copy and Paste use the default routing.
            CommandBinding cb = new CommandBinding(ApplicationCommands.Cut, OnCut, CanCut);
            MenuItem cutMenuItem = new MenuItem();
            cutMenuItem.Command = ApplicationCommands.Cut;
            cutMenuItem.CommandBindings.Add(cb);
            contextMenu.Items.Add(cutMenuItem);
            contextMenu.Items.Add(new MenuItem() { Command = ApplicationCommands.Copy });
            contextMenu.Items.Add(new MenuItem() { Command = ApplicationCommands.Paste });
            ContextMenu = contextMenu;
        }

        /// <summary>
        /// Leaves Handled false, so this binding does not mark the cut as done.
        /// </summary>
        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = false;
        }

        /// <summary>
        /// Cut is disabled and handled here only when the selection covers the guarded container.
        /// In every other case it is left unhandled for the normal bindings to decide.
        /// </summary>
        private void CanCut(object sender, CanExecuteRoutedEventArgs e)
        {
            if (SelectionContainsFixedText)
            {
                e.Handled = true;
                e.CanExecute = false;
                return;
            }
            e.Handled = false;
        }

        /// <summary>
        /// True only for prefix/suffix objects with a non-empty selection that contains both the
        /// content start and the content end of the first container in the first paragraph. A
        /// selection that covers only part of it does not count.
        /// </summary>
        private bool SelectionContainsFixedText
        {
            get
            {
                bool res = false;
                if (IsPrePostObject)
                {

                    var iuc = Document.Blocks
                        .OfType<Paragraph>()
                        .First()
                        .Inlines
                        .OfType<InlineUIContainer>()
                        .FirstOrDefault();

                    if (iuc != null)
                    {
                        if (!Selection.IsEmpty
                           && Selection.Contains(iuc.ContentStart)
                           && Selection.Contains(iuc.ContentEnd))

                            res = true;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Copy is still allowed over the guarded container. Only Cut and Paste are stopped, by
        /// marking them handled before they execute.
        /// </summary>
        private void OnPreviewExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (SelectionContainsFixedText)
            {
                if (e.Command == ApplicationCommands.Cut || e.Command == ApplicationCommands.Paste)
                {
                    e.Handled = true;
                }
            }
        }

        //drag drop config
        private void ConfigureDragDrop()
        {
            // The control acts as its own drop handler, so the drag-drop library calls the
            // IDropTarget members below.
            GongSolutions.Wpf.DragDrop.DragDrop.SetIsDropTarget(this, true);
            GongSolutions.Wpf.DragDrop.DragDrop.SetDropHandler(this, this);
        }

        #endregion

        #region Methods

        #region ConvertToInline Methods
        /// <summary>
        /// Tag keeps the source TextSpan so that StyleInline can read its font information and the
        /// span can be traced back later.
        /// </summary>
        private Run CreateRun(TextSpan span, TextPointer loc = null)
        {
            Run run = new Run(span.Text);
            run.Tag = span;
            StyleInline(run);
            return run;
        }

        //this allows for in place styling easily
        private void StyleInline(Inline run)
        {
            // Works for both Runs and containers, because both carry their TextSpan in Tag. A Tag
            // of any other type makes the cast throw. The font size is converted from points to
            // scaled pixels at a default Resolution.
            TextSpan span = (TextSpan)run.Tag;
            run.TextDecorations = span.FontInformation.TextDecorations();
            run.FontFamily = new FontFamily(span.FontInformation.FontName);
            run.FontSize = span.FontInformation.FontSize.ToScaledPixelFromPoints(new Resolution());
            run.FontStyle = span.FontInformation.FontStyle();
            run.FontWeight = span.FontInformation.FontWeight();
            run.Foreground = span.FontInformation.FontBrush.AsBrush();
        }



        /// <summary>
        /// Picks the display text. For example, a DataMappingTextSpan with Text "" and ColumnName
        /// "Name" shows "Name", and with ShowColumnNamesForMapping on it shows "Name" even when
        /// Text is set. Any other FixedTextSpan shows its own Text. When insertionPosition is
        /// given, the InlineUIContainer constructor inserts the new container at that position.
        /// </summary>
        private InlineUIContainer CreateMappedInline(FixedTextSpan span, TextPointer insertionPosition = null)
        {
            string text = span.Text;
            if (span is DataMappingTextSpan)
            {
                if (ShowColumnNamesForMapping || string.IsNullOrEmpty(span.Text) && span is DataMappingTextSpan)
                {
                    text = ((DataMappingTextSpan)span).ColumnName;
                }
            }

            // The span is put on both the child and the container. HandleStandardTextChanged falls
            // back to the child's Tag when the container has none.
            var child = new DataMappingElement(text)
            {
                Padding = new Thickness(3),
                Margin = new Thickness(0),
                Tag = span
            };

            InlineUIContainer iuc = new InlineUIContainer(child, insertionPosition)
            {
                BaselineAlignment = BaselineAlignment.Center,
                Tag = span
            };
            StyleInline(iuc);

            return iuc;
        }
        #endregion

        #region SetText

        /// <summary>
        /// While true, SetText does nothing. Drop sets it so that its own insertion does not
        /// rebuild the document.
        /// </summary>
        public bool IgnoreSetText { get; set; }
        /// <summary>
        /// True while SetText is rebuilding the document, so the TextChanged events this raises are
        /// ignored.
        /// </summary>
        bool InSetText { get; set; }

        /// <summary>
        /// Rebuilds the whole document from FormattedText: each LineTextSpan becomes a Paragraph,
        /// each FixedTextSpan a container and every other span a Run. It returns early while
        /// IgnoreSetText is set or when there is no label object.
        /// </summary>
        private void SetText()
        {
            if (IgnoreSetText)
            {
                return;
            }
            if (LabelObject == null)
            {
                return;
            }

            InSetText = true;
            InitializeMapEditBox();
            // The new document replaces the one InitializeMapEditBox just reset, so
            // UpdatePageWidth has to run afterwards to set the width on the new document.
            Document = CreateFlowDocument();

            UpdatePageWidth();

            //we will have 1 paragraph for one line space + paragraph margin

            foreach (LineTextSpan lts in FormattedText.LineTextSpans)
            {
                Paragraph para = new Paragraph();
                foreach (TextSpan span in lts.TextSpans)
                {
                    if (span is FixedTextSpan)
                    {
                        {
                            para.Inlines.Add(CreateMappedInline((FixedTextSpan)span, null));
                        }
                    }
                    else
                    {
                        para.Inlines.Add(CreateRun(span, null));
                    }
                }
                Document.Blocks.Add(para);
            }

            // Runs last, because it resizes the first Run of the document just built.
            HandleEmptyAutoFit();
            InSetText = false;
        }

        /// <summary>
        /// Only acts when the text is a single empty span with AutoFitAll. It then sets the first
        /// Run's font size to the label layout height converted from inches to scaled pixels. With
        /// no spans, First throws InvalidOperationException. If the first inline is not a Run, the
        /// cast yields null and throws NullReferenceException. Both are swallowed, and the sizes
        /// are left as they were.
        /// </summary>
        private void HandleEmptyAutoFit()
        {
            try
            {
                var singleSpan = FormattedText.AllTextSpans.First();

                if (FormattedText.AllTextSpans.Count == 1)
                {
                    if (string.IsNullOrEmpty(singleSpan.Text) && singleSpan.FitMode == ETextFitMode.AutoFitAll)
                    {
                        var sz = LabelObject.Layout.Size.Height.ToScaledPixelFromInches(new Resolution());
                        ((Document.Blocks.First() as Paragraph).Inlines.First() as Run).FontSize = sz;
                    }
                }
            }
            catch (Exception e) when (e is NullReferenceException || e is InvalidOperationException) { }
        }

        /// <summary>
        /// The value-changed listener puts PagePadding back to zero whenever anything changes it.
        /// Once the padding is zero, setting it again changes nothing, so no further change is
        /// raised.
        /// </summary>
        private FlowDocument CreateFlowDocument()
        {
            var fd = new FlowDocument()
            {
                AllowDrop = true,
                PagePadding = new Thickness(0),
                LineStackingStrategy = LineStackingStrategy.MaxHeight,
                TextAlignment = TextAlignment.Left,
            };
            DependencyPropertyDescriptor dpd = DependencyPropertyDescriptor.FromProperty(FlowDocument.PagePaddingProperty, typeof(FlowDocument));
            dpd.AddValueChanged(fd, new EventHandler((s, e) => { (s as FlowDocument).PagePadding = new Thickness(0); }));

            return fd;
        }

        /// <summary>
        /// Holds the point passed to SetCaret until the control is loaded. It is null when no point
        /// is waiting.
        /// </summary>
        Nullable<Point> _cachedPoint = null;

        /// <summary>
        /// Does not move the caret now. The point is used once, by the next Loaded event.
        /// </summary>
        public void SetCaret(Point point)
        {
            _cachedPoint = point;
        }

        /// <summary>
        /// Focus also raises GotFocus, which opens the undo transaction. Passing true snaps the
        /// point to the nearest text position, so a point outside the text still yields a caret.
        /// The cached point is cleared so later Loaded events leave the caret alone.
        /// </summary>
        private void MapEditBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (_cachedPoint != null)
            {
                Focus();
                var tp = GetPositionFromPoint(_cachedPoint.Value, true);
                CaretPosition = tp;
                _cachedPoint = null;
            }
        }
        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Commits the transaction opened on focus, so everything typed during one focus period is
        /// a single undo step.
        /// </summary>
        private void MapEditBox_LostFocus(object sender, RoutedEventArgs e)
        {
            FinalizeTransaction();
        }

        private void MapEditBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //ensure that we have transaction - mapeditbox supports undo/redo, but we do not employ the RichTextBox undo/redo mechanism
            InitializeTransaction();
        }

        /// <summary>
        /// The delete check runs before the Return check. Either one can mark the key handled.
        /// </summary>
        private void MapEditBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            DontAllowSomeDeletes(e);
            DontAllowSomeEnters(e);
        }

        /// <summary>
        /// Prefix/suffix objects keep everything on one line, so Return is swallowed for them and
        /// whenever AllowNewLines is false.
        /// </summary>
        private void DontAllowSomeEnters(System.Windows.Input.KeyEventArgs e)
        {
            if (IsPrePostObject || !AllowNewLines)
            {
                if (e.Key == Key.Return)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Refuses three kinds of key press that would remove the guarded container in a
        /// prefix/suffix object. Each refusal publishes IllegalContentDelete with the label object
        /// and marks the key handled.
        /// </summary>
        private void DontAllowSomeDeletes(System.Windows.Input.KeyEventArgs e)
        {
            if (IsPrePostObject)
            {

                var iuc = Document.Blocks
                        .OfType<Paragraph>()
                        .First()
                        .Inlines
                        .OfType<InlineUIContainer>()
                        .FirstOrDefault();

                if (iuc == null)
                {
                    return;
                }

                // With a selection that covers the whole container, any key that would replace the
                // selection counts as a delete, not only Back and Delete.
                if (!Selection.IsEmpty && IsKeyDestructive(e.Key))
                {
                    if (Selection.Contains(iuc.ContentStart) && Selection.Contains(iuc.ContentEnd))
                    {
                        EventService.GetEvent<IllegalContentDelete>()
                            .Publish(LabelObject);
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    // we need this check because someone could put the caret right before the container and backspace it out

                    if (CheckBackspaceForFTS(e, iuc))
                    {
                        EventService.GetEvent<IllegalContentDelete>()
                            .Publish(LabelObject);
                        e.Handled = true;
                        return;
                    }

                    //and we need this check because someone could put the caret right before the container and delete it out

                    if (CheckDeleteForFTS(e, iuc))
                    {
                        EventService.GetEvent<IllegalContentDelete>()
                            .Publish(LabelObject);
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// GetOffsetToPosition counts symbols from the caret to the container's end. An offset of 0
        /// means the caret sits right after the container. An offset of -1 means it is one symbol
        /// further on, for example just inside the following Run. Backspace in either spot would
        /// remove the container.
        /// </summary>
        private bool CheckBackspaceForFTS(KeyEventArgs e, InlineUIContainer iuc)
        {
            if (e.Key == Key.Back)
            {
                var r = CaretPosition.GetOffsetToPosition(iuc.ElementEnd);
                return (r == -1 || r == 0);
            }
            return false;
        }

        /// <summary>
        /// An offset of 1 to the container's start means one symbol separates them, for example the
        /// caret at the end of the preceding Run's content with that Run's closing edge between.
        /// Delete there would remove the container.
        /// </summary>
        private bool CheckDeleteForFTS(KeyEventArgs e, InlineUIContainer iuc)
        {
            return e.Key == Key.Delete && CaretPosition.GetOffsetToPosition(iuc.ElementStart) == 1;
        }

        /// <summary>
        /// Letters, top-row and numpad digits, the listed Oem keys, and the keys in the final
        /// exclusion list (such as Space, Back, Delete, Add) return true. Any other key returns
        /// whether it is Return. For example, Left and F1 give false, while Space and Return give
        /// true.
        /// </summary>
        private bool IsKeyDestructive(Key key)
        {
            if (key < Key.A || key > Key.Z)
            {
                if (key < Key.D0 || key > Key.D9)
                {
                    if (key < Key.NumPad0 || key > Key.NumPad9)
                    {
                        if (key == Key.Oem2 || key == Key.Oem7)
                            return true;
                        if (key == Key.OemPlus || key == Key.Oem4 || key == Key.Oem6)
                            return true;
                        if (key == Key.OemMinus || key == Key.DeadCharProcessed)
                            return true;
                        if (key == Key.Oem1 || key == Key.Oem7)
                            return true;
                        if (key != Key.OemPeriod && key != Key.OemComma && key != Key.OemMinus && key != Key.Add &&
                            key != Key.Divide && key != Key.Multiply && key != Key.Subtract && key != Key.Oem102 &&
                            key != Key.Decimal && key != Key.Back && key != Key.Delete && key != Key.Space)
                            return key == Key.Return;
                    }
                }
            }
            return true;

        }


        /// <summary>
        /// While set, LabelObjectContentChanged does not copy the label object's formatted text
        /// back into the box. This keeps the write-back at the end of the handler from rebuilding
        /// the document under the user.
        /// </summary>
        bool InTextChanged { get; set; }

        
        /// <summary>
        /// Ignored during SetText and UpdateForAutofit, because those change the document
        /// themselves. Otherwise the document is turned into a new formatted text that keeps the
        /// old fit mode, alignments and vertical flag.
        /// </summary>
        private void MapEditBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (InSetText || InUpdateForAutoFit)
            {
                return;
            }

            InTextChanged = true;

            //record our fit info
            var originalFitMode = FormattedText.FirstLineTextSpans.FirstSpan.FitMode;
            // Every new plain span gets the fit mode and a clone of the font of the old first
            // span. A Run typed anywhere therefore takes the first span's font.
            var originalFontInfo = FormattedText.FirstLineTextSpans.FirstSpan.FontInformation;

            //construct a new DYMOFormattedText and assign
            DYMOFormattedText formattedText = new DYMOFormattedText
            {
                FitMode = FormattedText.FitMode,
                HorizontalAlignment = FormattedText.HorizontalAlignment,
                VerticalAlignment = FormattedText.VerticalAlignment,
                IsVertical = FormattedText.IsVertical
            };

            if (IsPrePostObject)
            {
                HandlePrePostTextChanged(formattedText, originalFitMode, originalFontInfo);
                // A prefix/suffix text that could not be read was rolled back and gave no line, so
                // nothing is written to the label object.
                if (formattedText.LineTextSpans.Count == 0)
                {
                    InTextChanged = false;
                    return;
                }
            }
            else
            {
                HandleStandardTextChanged(formattedText, originalFitMode, originalFontInfo);
            }

            // Writes the field, not the FormattedText property, so SetText does not rebuild the
            // document the user is editing.
            _formattedText = formattedText;
            LabelObject.FormattedText = formattedText;

            // Reads the font size back from the label object's new formatted text and applies it
            // to the document's Runs.
            UpdateForAutofit();

            EventService.GetEvent<DataMappingAddedEvent>()
                 .Publish(LabelObject);


            InTextChanged = false;
        }

        /// <summary>
        /// The rollback clears Transaction, so a later FinalizeTransaction has nothing to commit.
        /// The IsEnabled toggle follows the rollback.
        /// </summary>
        private void ForceCloseMe()
        {
            //This is a hack but it guarantees things won't get mangled.  It prevents undo from screwing things up.  Someone added a label object flush page
            //so let's just rollback and close the thing
            RollbackTransaction();
            IsEnabled = false;
            IsEnabled = true;
        }

        /// <summary>
        /// Builds exactly one line of three spans: the joined text of the Runs before the first
        /// container, a clone of that container's span, and the joined text of the Runs after it.
        /// For example, "Dear " [Name] "," gives "Dear ", the clone and ",". Only the first block
        /// is read. A first block that is not a Paragraph throws out of this method, while a
        /// NullReferenceException is logged and rolled back.
        /// </summary>
        private void HandlePrePostTextChanged(DYMOFormattedText formattedText, ETextFitMode fitMode, FontInfo fontInfo)
        {
            try
            {

                var p = Document.Blocks.ElementAt(0) as Paragraph;

                if (p == null)
                {
                    throw new InvalidOperationException("Pre post objects must contain 1 block which is a paragraph");
                }

                var iuc = p.Inlines
                    .OfType<InlineUIContainer>()
                    .FirstOrDefault();

                // With no container there is nothing to keep. The session is closed and no line is
                // added, so the caller writes nothing back.
                if (iuc == null)
                {
                    DYMOLog.Error(new InvalidOperationException("Pre post objects must contain 1 inline which is an InlineUIContainer"));
                    ForceCloseMe();
                    return;
                }
                LineTextSpan lts = new LineTextSpan(fitMode);

                //iterate each inline- should only hold two non mappable textspans
                //foreach more efficient because of first/next implementation of collection
                var inl = p.Inlines.First();
                string text = string.Empty;
                while (inl != null && inl != iuc)
                {
                    if (inl is Run)
                    {
                        var run = inl as Run;
                        text = text + run.Text;
                    }
                    inl = inl.NextInline;
                }
                // Each new span gets its own Clone() result instead of sharing the caller's
                // FontInfo instance.
                lts.TextSpans.Add(new TextSpan(text, fontInfo.Clone() as FontInfo, fitMode));
                lts.TextSpans.Add((iuc.Tag as TextSpan).Clone() as TextSpan);
                // Steps past the container. Since no later inline equals iuc, the second loop
                // gathers every Run up to the end of the paragraph.
                inl = inl.NextInline;
                text = string.Empty;
                while (inl != null && inl != iuc)
                {
                    if (inl is Run)
                    {
                        var run = inl as Run;
                        text = text + run.Text;
                    }
                    inl = inl.NextInline;
                }
                lts.TextSpans.Add(new TextSpan(text, fontInfo.Clone() as FontInfo, fitMode));
                formattedText.LineTextSpans.Add(lts);
            }
            catch (NullReferenceException nre)
            {
                DYMOLog.Error(nre);

                //This is a hack but it guarantees things won't get mangled.  It prevents undo from screwing things up.  Someone added a label object flush page
                //so let's just rollback and close the thing
                RollbackTransaction();
                IsEnabled = false;
                IsEnabled = true;

            }
        }

        /// <summary>
        /// Turns each Paragraph into a line. A Run becomes a TextSpan with the first span's fit
        /// mode and a clone of its font. A container becomes a clone of its span, taken from the
        /// container's Tag or, when that is missing, from its DataMappingElement child. Containers
        /// with neither are skipped, and an empty paragraph becomes one empty span. Blocks that are
        /// not Paragraphs are ignored.
        /// </summary>
        private void HandleStandardTextChanged(DYMOFormattedText formattedText, ETextFitMode fitMode, FontInfo fontInfo)
        {
            foreach (var paragraph in Document.Blocks.OfType<Paragraph>())
            {
                LineTextSpan lts = new LineTextSpan(fitMode);
                if (paragraph.Inlines.Count > 0)
                {
                    
                    foreach (var inline in paragraph.Inlines)
                    {
                        if (inline is Run)
                        {
                            TextSpan ts = new TextSpan((inline as Run).Text, fontInfo.Clone() as FontInfo, fitMode);
                            lts.TextSpans.Add(ts);
                        }
                        else if (inline is InlineUIContainer)
                        {
                            var iuc = inline as InlineUIContainer;

                            TextSpan ts = null;
                            //if this was copied should it have a tag from being part of mapedit?
                            if (inline.Tag != null)
                            {
                                //objects copied from internally will have tag
                                ts = (inline.Tag as TextSpan).Clone() as TextSpan;
                            }
                            else if (iuc.Child is DataMappingElement)
                            {
                                //objects from datagrid won't have tag
                                ts = ((iuc.Child as DataMappingElement).Tag as TextSpan).Clone() as TextSpan;
                                //datagrid doesn't populate the mapped field, so fill it in
                                if (string.IsNullOrEmpty(ts.Text))
                                {
                                    // The cast assumes the child's span is a DataMappingTextSpan.
                                    // Filling in ColumnName gives the span the same display text
                                    // CreateMappedInline would show for it.
                                    ts.Text = ((DataMappingTextSpan)ts).ColumnName;
                                }
                            }
                            if (ts != null)
                            {
                                lts.TextSpans.Add(ts);
                            }
                        }
                    }
                }
                else
                {
                    TextSpan ts = new TextSpan(string.Empty, fontInfo.Clone() as FontInfo, fitMode);
                    lts.TextSpans.Add(ts);
                }
                formattedText.LineTextSpans.Add(lts);
            }

            // Makes sure the result always has a first line holding at least one span, because
            // later code reads FirstLineTextSpans.FirstSpan.
            if (formattedText.FirstLineTextSpans == null)
            {
                LineTextSpan lts = new LineTextSpan(fitMode);
                lts.TextSpans.Add(new TextSpan(string.Empty, fontInfo.Clone() as FontInfo, fitMode));
                formattedText.LineTextSpans.Add(lts);
            }
            else if (formattedText.FirstLineTextSpans.TextSpans.Count == 0)
            {
                formattedText.FirstLineTextSpans.TextSpans.Add(new TextSpan(string.Empty, fontInfo.Clone() as FontInfo, fitMode));
            }
        }

        /// <summary>
        /// True when LabelObject implements IPrePostTextObject. It is false when LabelObject is
        /// null.
        /// </summary>
        private bool IsPrePostObject
        {
            get
            {
                if (LabelObject is IPrePostTextObject)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set while UpdateForAutofit resizes Runs, so the TextChanged events this raises are
        /// ignored.
        /// </summary>
        bool InUpdateForAutoFit { get; set; }

        /// <summary>
        /// Applies the first span's font size from the label object's formatted text to every Run,
        /// while containers keep their own size. HandleEmptyAutoFit may then override this for a
        /// single empty span. An InvalidOperationException is swallowed, and the finally block
        /// clears the flag on every path.
        /// </summary>
        private void UpdateForAutofit()
        {
            try
            {
                InUpdateForAutoFit = true;

                var size = LabelObject.FormattedText.FirstLineTextSpans.FirstSpan.FontInformation.FontSize.ToScaledPixelFromPoints(new Resolution());

                var parags = Document.Blocks.OfType<Paragraph>();

                foreach (var parag in parags)
                {
                    foreach (var inline in parag.Inlines)
                    {
                        if (inline is Run)
                        {
                            inline.FontSize = size;
                        }
                    }
                }
                HandleEmptyAutoFit();
            }
            catch (InvalidOperationException)
            {
            }
            finally
            {
                InUpdateForAutoFit = false;
            }

        }

        /// <summary>
        /// Only the first paragraph is scanned. Each container whose content start lies in the
        /// selection puts its span, the container and the current formatted text on the data
        /// object. Drop reads DATA_MAPPING_SPAN back.
        /// </summary>
        private void OnCopying(object sender, DataObjectCopyingEventArgs e)
        {
            foreach (var inline in FirstParagraph.Inlines)
            {
                if (inline is InlineUIContainer)
                {
                    if (Selection.Contains(inline.ContentStart))
                    {
                        e.DataObject.SetData(DATA_MAPPING_SPAN, inline.Tag);
                        //we set even though we cannot get because we still need it for cut -> paste
                        e.DataObject.SetData(MapEditBox.DATA_MAPPING_INLINE, inline);
                        e.DataObject.SetData(MapEditBox.DATA_FORMATTED_TEXT, FormattedText);
                    }
                }                
            }
        }
        

        /// <summary>
        /// With snapToText false, a point outside any text gives null. A click inside a container
        /// selects the whole container, so it is handled as one unit.
        /// </summary>
        private void MapEditBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var mousePosition = e.GetPosition(this);
            var caretPosition = GetPositionFromPoint(mousePosition, false);

            if (caretPosition != null && caretPosition.Parent is InlineUIContainer)
            {
                InlineUIContainer iuc = caretPosition.Parent as InlineUIContainer;
                Selection.Select(iuc.ContentStart, iuc.ContentEnd);
            }
        }

        /// <summary>
        /// Shows a hand cursor over containers. ForceCursor makes it override the cursors of child
        /// elements. Both are reset when the pointer leaves a container.
        /// </summary>
        private void MapEditBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {

            var mousePosition = e.GetPosition(this);
            var caretPosition = GetPositionFromPoint(mousePosition, false);

            if (caretPosition != null && caretPosition.Parent is InlineUIContainer)
            {
                Cursor = Cursors.Hand;
                ForceCursor = true;
            }
            else
            {
                Cursor = null;
                ForceCursor = false;
            }
        }
        /// <summary>
        /// Also called with null arguments from InitializeMapEditBox and OnAllowWrappingChanged, so
        /// neither argument may be used here.
        /// </summary>
        private void MapEditBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePageWidth();

            //every time the control is resized, we need to check if autofit is affected, so for example if word wrap is off, we
            //need to ensure that the user is notified that the label has shrunk that font because of the textbox.
            if (FormattedText != null)
            {
                if (FormattedText.FitMode == ETextFitMode.AutoFitAll)
                {
                    UpdateForAutofit();
                }
            }
        }

        /// <summary>
        /// With wrapping on, the page is as wide as the control. With wrapping off, it gets a fixed
        /// large width and the horizontal scroll bar is hidden.
        /// </summary>
        private void UpdatePageWidth()
        {
            if (AllowWrapping)
            {
                Document.PageWidth = this.ActualWidth;
            }
            else
            {
                Document.PageWidth = 10000; 
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        #region IDropTarget Implementation

        /// <summary>
        /// Entering and leaving need no handling. All the work is done in DragOver and Drop.
        /// </summary>
        void IDropTarget.DragEnter(IDropInfo dropInfo)
        {            
        }

        void IDropTarget.DragLeave(IDropInfo dropInfo)
        {
        }

        /// <summary>
        /// Focuses the box and moves the caret under the pointer on each move, so Drop can insert
        /// at CaretPosition. The drop position is relative to VisualTarget, so it is translated
        /// into this control's coordinates first.
        /// </summary>
        void IDropTarget.DragOver(IDropInfo dropInfo)
        {                        
            Focus();

            dropInfo.Effects = DragDropEffects.Copy;
            
            Point where = dropInfo.VisualTarget.TranslatePoint(dropInfo.DropPosition, this);            
            CaretPosition = GetPositionFromPoint(where, true);            
        }

        /// <summary>
        /// A string drop becomes a new DataMappingTextSpan with the first span's font, or with a
        /// default font when there are no spans. A DataObject that carries DATA_MAPPING_SPAN is a
        /// move: the old span is removed from the formatted text and a clone is inserted. Any other
        /// data is marked not handled. Autofit calculations stay off during the insertion, and
        /// IgnoreSetText keeps change events from rebuilding the document.
        /// </summary>
        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            //do we have adjustments to make to make to mapped information - no. it's preserved in the span :)
            bool reAutofit = false;
            float fs = 13;
            ETextFitMode fitMode = FormattedText.FitMode;
            //so we are about to try to autofit - should be using some static specifically for thsi because of this empty text
            if (FormattedText.FitMode != ETextFitMode.AutoFitAll && FormattedText.ToString().Trim().Length == 0)
            {
                // Applies when the text is blank and not already autofit. For example, fit mode
                // None with text "  " trims to length 0. The first span's size (say 12) is saved
                // and AutoFitAll is switched on, then both are restored after the insert.
                reAutofit = true;
                fs = FormattedText.AllTextSpans.First().FontInformation.FontSize;
                FormattedText.FitMode = ETextFitMode.AutoFitAll;
            }
            
            FormattedText.DisableAutoFitCalculations = true;
            
            IgnoreSetText = true;

            try
            {                               
                //find out what object was dragged in
                DataMappingTextSpan span;
                if (dropInfo.Data is string)
                {
                    FontInfo font = new FontInfo("Arial", 22f, new DYMOSolidColorBrush(DYMOColor.LabelBlack));

                    if (FormattedText.AllTextSpans.Count > 0)
                    {
                        font = FormattedText.AllTextSpans.First().FontInformation;
                    }
                    //just some text
                    span = new DataMappingTextSpan((dropInfo.Data).ToString(), font, ETextFitMode.None);
                }
                else if (dropInfo.Data is DataObject)
                {
                    // mapped element may have been dragged around within the widget
                    var d = dropInfo.Data as DataObject;
                    DataMappingTextSpan mappable = d.GetData(DATA_MAPPING_SPAN) as DataMappingTextSpan;

                    if (mappable != null)
                    {
                        FormattedText.RemoveSpan(mappable);
                        span = mappable.Clone() as DataMappingTextSpan;
                    }
                    else
                    {
                        dropInfo.NotHandled = true;
                        return;
                    }
                }
                else
                {
                    dropInfo.NotHandled = true;
                    return;
                }
                
                //add the new text span
                CreateMappedInline(span, CaretPosition);

                FormattedText.DisableAutoFitCalculations = false;

                if (reAutofit)
                {
                    FormattedText.FitMode = fitMode;
                    FormattedText.AllTextSpans.First().FontInformation.FontSize = fs;
                }
                else
                {
                    // In the normal case the autofit size is recalculated for the label layout
                    // size now that the new span is in.
                    FormattedText.UpdateAutoFitFontSize(LabelObject.Layout.Size);
                }
                // Resolves the event service again through the locator and publishes the same
                // event that TextChanged publishes.
                ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<DataMappingAddedEvent>()
                        .Publish(LabelObject);
            }
            finally
            {
                // A drop that returned early inserted nothing, so autofit and the fit mode are put
                // back as they were.
                if (FormattedText.DisableAutoFitCalculations)
                {
                    FormattedText.DisableAutoFitCalculations = false;
                    if (reAutofit)
                        FormattedText.FitMode = fitMode;
                }
                IgnoreSetText = false;
            }
        }


        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Detaches the handlers from the label object and from the formatted text it holds.
            ObserveFormattedText(null);
            if (LabelObject != null)
            {
                LabelObject.ContentChanged -= LabelObjectContentChanged;
            }
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Setting it runs OnLabelObjectChanged, which rebinds the handlers and reloads the
        /// document.
        /// </summary>
        public ITextObject LabelObject
        {
            get { return (ITextObject)GetValue(LabelObjectProperty); }
            set { SetValue(LabelObjectProperty, value); }
        }

        /// <summary>
        /// The setter always goes through SetText, so any assignment rebuilds the document unless
        /// IgnoreSetText is set.
        /// </summary>
        public DYMOFormattedText FormattedText
        {
            get
            {
                return _formattedText;
            }
            set
            {
                _formattedText = value;
                OnFormattedTextChanged(this, null);
            }
        }

        /// <summary>
        /// Handles FormattedTextChanged of the observed formatted text. Any change raised by it
        /// rebuilds the whole document.
        /// </summary>
        private void OnFormattedTextChanged(object sender, DYMOFormattedTextChangedEventArgs e)
        {
            SetText();
        }

        /// <summary>
        /// The single instance that currently holds the handler, so that the handler can be removed
        /// from exactly that instance.
        /// </summary>
        DYMOFormattedText _observedFormattedText = null;

        /// <summary>
        /// Moves the FormattedTextChanged handler to the given formatted text, or only removes it
        /// for null, so it follows the label object's formatted text when that is replaced.
        /// </summary>
        private void ObserveFormattedText(DYMOFormattedText formattedText)
        {
            if (_observedFormattedText != null)
                _observedFormattedText.FormattedTextChanged -= OnFormattedTextChanged;
            _observedFormattedText = formattedText;
            if (_observedFormattedText != null)
                _observedFormattedText.FormattedTextChanged += OnFormattedTextChanged;
        }

        /// <summary>
        /// The old object loses both handlers before the new object gains them. Observing starts
        /// before FormattedText is assigned, and that assignment rebuilds the document. Setting
        /// null only detaches, leaving the document as it was.
        /// </summary>
        private static void OnLabelObjectChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            MapEditBox mapEditBox = obj as MapEditBox;

            if (mapEditBox == null)
                return;

            //if there is an old value, we will remove event handlers
            if (args.OldValue != null)
            {
                ITextObject oldObject = args.OldValue as ITextObject;
                mapEditBox.ObserveFormattedText(null);
                oldObject.ContentChanged -= mapEditBox.LabelObjectContentChanged;
            }
            //if there is an new value, we will add event handlers
            if (args.NewValue != null)
            {
                ITextObject newObject = (ITextObject)args.NewValue;

                mapEditBox.ObserveFormattedText(newObject.FormattedText);
                mapEditBox.FormattedText = newObject.FormattedText;

                //would be much better to use rx and just monitor object layout changed. fix for window fixedtext
                newObject.ContentChanged += mapEditBox.LabelObjectContentChanged;
            }
        }


        /// <summary>
        /// A "BackgroundBrush" change rebuilds the document. A formatted-text change always moves
        /// the observer to the label object's new formatted text, even inside TextChanged. Only
        /// outside TextChanged is that text also loaded into the box.
        /// </summary>
        private void LabelObjectContentChanged(object sender, LabelObjectContentChangedEventArgs args)
        {
            if (args.PropertyName == "BackgroundBrush")
            {
                SetText();
            }

            if (args.PropertyName == MapEditBox.DATA_FORMATTED_TEXT)
            {
                ObserveFormattedText(LabelObject.FormattedText);
            }

            //if our fixed text isn't empty we need to check it because we could be dealing with an address block 
            //ast requires the command parameter TAB be gone so we need to rejigger
            //for address blocks we need to fix the stupid content changing from ftb
            if (!InTextChanged)
            {
                if (args.PropertyName == MapEditBox.DATA_FORMATTED_TEXT)
                {
                    //could be a device type change on an address object or someone screwed with a control value
                    // The box takes the replacing text, so it shows that and not the one it held.
                    FormattedText = LabelObject.FormattedText;
                }
            }
        }

        public bool ShowColumnNamesForMapping
        {
            get { return (bool)GetValue(ShowColumnNamesForMappingProperty); }
            set { SetValue(ShowColumnNamesForMappingProperty, value); }
        }

        public bool AllowNewLines
        {
            get { return (bool)GetValue(AllowNewLinesProperty); }
            set { SetValue(AllowNewLinesProperty, value); }
        }

        public bool AllowWrapping
        {
            get { return (bool)GetValue(AllowWrappingProperty); }
            set { SetValue(AllowWrappingProperty, value); }
        }

        /// <summary>
        /// Reuses the size handler, which ignores its arguments. The cast assumes obj is a
        /// MapEditBox.
        /// </summary>
        private static void OnAllowWrappingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MapEditBox).MapEditBox_SizeChanged(null, null);
        }

        #endregion

        #endregion

        #region Undo/Redo


        /// <summary>
        /// A rollback started elsewhere ends the transaction without a commit. Transaction is
        /// cleared, so the next focus can open a new one.
        /// </summary>
        void Transaction_OnStateChanged(object sender, ETransactionState e)
        {
            if (e == ETransactionState.Rollbacked)
            {
                // seed document by right-clicking PASTE, then press CTRL+Z rapidly (forcing internal rich-text undo)
                // then select a new figure from the palette. The control will disable combinig only visible part
                // of undo/redo stack and showing completely different content. This part fixes that.
                FinalizeTransaction(false);
            }
        }

        /// <summary>
        /// Each focus opens a fresh transaction from the undo service. A previous one still in the
        /// Pending state throws NotSupportedException instead of being replaced.
        /// </summary>
        private void InitializeTransaction()
        {
            if (Transaction != null && Transaction.State == ETransactionState.Pending)
                throw new NotSupportedException("Some transaction problem in MapEditBox");
            Transaction = UndoService.CreateTransaction();
            Transaction.OnStateChanged += Transaction_OnStateChanged;
        }

        /// <summary>
        /// The handler is detached before Commit, so the state change caused by committing does not
        /// reach Transaction_OnStateChanged. With commit false, the transaction is dropped without
        /// being committed.
        /// </summary>
        private void FinalizeTransaction(bool commit = true)
        {
            if (Transaction != null)
            {
                Transaction.OnStateChanged -= Transaction_OnStateChanged;

                if (commit)
                    Transaction.Commit();
                Transaction = null;
            }
        }

        /// <summary>
        /// Detaching first keeps the Rollbacked state from running Transaction_OnStateChanged,
        /// which would finalize a transaction that is already being cleared here.
        /// </summary>
        private void RollbackTransaction()
        {
            if (Transaction != null)
            {
                Transaction.OnStateChanged -= Transaction_OnStateChanged;
                Transaction.Rollback();
                Transaction = null;
            }
        }

        /// <summary>
        /// Null whenever no transaction is open. This happens before the first focus, after a
        /// commit or rollback, and after an outside rollback.
        /// </summary>
        private ITransaction Transaction { get; set; }
        #endregion

        //we use this a lot so lets have it
        private Paragraph FirstParagraph
        {
            // The getter has side effects. If the first block is not a Paragraph, every block is
            // cleared. When no Paragraph is left, a new one holding an empty Run is added, so
            // callers always get a Paragraph.
            get
            {
                Paragraph fP;
                if (Document.Blocks.Count > 0)
                {
                    Block b = Document.Blocks.FirstBlock;
                    if (b is Paragraph)
                    {
                        return b as Paragraph;
                    }
                    else
                    {
                        Document.Blocks.Clear();
                    }
                }

                fP = new Paragraph();
                AddInitialRun(fP);
                Document.Blocks.Add(fP);
                return fP;
            }
        }

        /// <summary>
        /// Empties only the first paragraph, including the empty Run a newly made one starts with.
        /// Any other paragraphs stay.
        /// </summary>
        private void Clear()
        {
            var fp = FirstParagraph;
            if (fp != null)
            {
                fp.Inlines.Clear();
            }
        }

        /// <summary>
        /// Gives a new paragraph one empty Run as its starting inline.
        /// </summary>
        private void AddInitialRun(Paragraph para)
        {
            para.Inlines.Add(new Run());
        }

    }
}
