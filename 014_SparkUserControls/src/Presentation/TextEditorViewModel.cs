/*
 * Exposes an AvalonEdit editor's text, display settings, zoom and editing commands as bindable
 * view-model properties, with the editor control itself found from the view. The constructor sets
 * defaults and registers change reactions, but no member that touches the editor works until
 * Initialize has run, because that is where the textEditor field is set and the editor's events
 * are hooked. After that, the editor's text, document, selection and Ctrl+wheel events flow back
 * into Text, ZoomPercentage and the Can* notifications. Setting FoldingStrategy installs a
 * FoldingManager, and later text changes refresh its foldings. Dispose removes the event hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

// ReSharper disable once CheckNamespace

namespace Spark.UserControls.Presentation
{
    public class TextEditorViewModel : AbstractViewModel
    {
        /// <summary>
        /// Inclusive zoom bounds in percent. The wheel handler clamps to them, and ApplyZoom
        /// ignores values outside them.
        /// </summary>
        private static readonly int MIN_ZOOM = 20;
        private static readonly int MAX_ZOOM = 400;

        private readonly IConventionsHandler conventionsHandler;
        /// <summary>
        /// Set only by Initialize; stays null until then, so the command members that read it
        /// directly need Initialize first.
        /// </summary>
        private TextEditor textEditor;
        /// <summary>
        /// Non-null only while a folding strategy is installed on the editor's TextArea; the
        /// text-change handler checks it before refreshing foldings.
        /// </summary>
        private FoldingManager foldingManager;
        private bool disposed;
        
        /// <summary>
        /// Only stores the conventions handler and sets property defaults and change reactions
        /// here; the editor control is attached later by Initialize.
        /// </summary>
        public TextEditorViewModel(IMessageBroker broker, 
                                   ISmartDispatcher dispatcher, 
                                   IConventionsHandler conventionsHandler, 
                                   ISystemTouchSupported systemTouchSupported,
                                   ICommonSettingsFactory commonSettingsFactory)
             : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.conventionsHandler = conventionsHandler;

            this.disposed = false;

            #region Initialization
            SetInitialPropertyValue(() => FoldingStrategy, () => null);
            SetInitialPropertyValue(() => Document, new TextDocument());
            SetInitialPropertyValue(() => IsModified, false);
            SetInitialPropertyValue(() => IsReadOnly, false);
            SetInitialPropertyValue(() => ShowLineNumbers, true);
            SetInitialPropertyValue(() => WordWrap, false);
            SetInitialPropertyValue(() => Options, new TextEditorOptions());
            SetInitialPropertyValue(() => HorizontalScrollBarVisibility,ScrollBarVisibility.Auto);
            SetInitialPropertyValue(() => VerticalScrollBarVisibility, ScrollBarVisibility.Auto);
            SetInitialPropertyValue(() => ZoomPercentage, 100);
            // Display strings in the form "N %", covering the same 20 to 400 range as the zoom
            // bounds.
            SetInitialPropertyValue(() => ZoomLevels, new List<string> { "20 %", "50 %", "70 %", "100 %", "150 %", "200 %", "400 %" } );
            #endregion

            #region Property setter actions
            // Replaces any existing FoldingManager before installing a new one, so at most one
            // manager is attached to the TextArea. Setting null only removes folding. Install
            // needs textEditor, so a non-null strategy must be set after Initialize has found the
            // editor.
            GetPropertyMetadata(() => FoldingStrategy).OnChanged(pvc =>
            {
                // Always uninstall style folding manager
                if (foldingManager != null)
                   try
                   {
                        FoldingManager.Uninstall(foldingManager);
                        foldingManager = null;
                   }
                   catch (Exception)
                   {

                   }

                if (pvc.NewValue != null)
                    try
                    {
                        foldingManager = FoldingManager.Install(textEditor.TextArea);
                        FoldingStrategy.UpdateFoldings(foldingManager, Document);
                    }
                    catch (Exception)
                    {
                    }
            });

            // Out-of-range values are still stored in ZoomPercentage but leave the scale
            // untouched. For example, 500 stays in the property while the editor keeps its
            // previous scale.
            GetPropertyMetadata(() => ZoomPercentage).OnChanged(pvc =>
            {
                if (pvc.NewValue >= MIN_ZOOM && pvc.NewValue <= MAX_ZOOM)
                    ApplyZoom(pvc.NewValue);
            });

            // Pushes an assigned Text into the document; values already equal are left alone.
            GetPropertyMetadata(() => Text).OnChanged(pvc =>
            {
                var newText = pvc.NewValue ?? string.Empty;
                if (Document != null && Document.Text != newText)
                    Document.Text = newText;
            });
            
            #endregion
        }
        
        #region Initialize
        
        /// <summary>
        /// Wraps the string in a new TextDocument through a StringTextSource and defers to the
        /// document overload through the dispatcher.
        /// </summary>
        public void Initialize(string text, IHighlightingDefinition syntaxHighlighting, AbstractFoldingStrategy foldingStrategy, Encoding encoding)
        {
            dispatcher.SafeAccess(() => Initialize(new TextDocument(new StringTextSource(text)), syntaxHighlighting, foldingStrategy, encoding));
        }

        /// <summary>
        /// Hooks the editor before assigning Document, SyntaxHighlighting and FoldingStrategy, in
        /// that order. The folding reaction needs both textEditor and Document to be set already,
        /// so FoldingStrategy comes last. Each call adds another set of event subscriptions;
        /// Dispose removes one set.
        /// </summary>
        public void Initialize(TextDocument document, IHighlightingDefinition syntaxHighlighting, AbstractFoldingStrategy foldingStrategy, Encoding encoding)
        {
            dispatcher.SafeAccess(() =>
            {
                var textEditorView = conventionsHandler.GetViewOfViewModel(this) as TextEditorView;
                textEditor = textEditorView.textEditor;
                textEditor.Encoding = encoding;
                textEditor.TextChanged += textEditor_TextOrDocumentChanged;
                textEditor.DocumentChanged += textEditor_TextOrDocumentChanged;
                textEditor.PreviewMouseWheel += textEditor_MouseWheel;
                textEditor.TextArea.SelectionChanged += TextArea_SelectionChanged;
                // Starts at scale 1 (100%) with the origin at the top-left. ApplyZoom changes this
                // transform in place rather than replacing it.
                textEditor.TextArea.LayoutTransform = new ScaleTransform(1, 1, 0, 0);

                Document = document;
                SyntaxHighlighting = syntaxHighlighting;
                FoldingStrategy = foldingStrategy;

            });
        }
        #endregion

        #region Exposed public properties

        public AbstractFoldingStrategy FoldingStrategy
        {
            get { return GetPropertyValue(() => FoldingStrategy); }
            set { SetPropertyValue(() => FoldingStrategy, value); }
        }

        /// <summary>
        /// A text buffer with this document
        /// </summary>
        public TextDocument Document
        {
            get { return GetPropertyValue(() => Document); }
            set { SetPropertyValue(() => Document, value); }
        }

        /// <summary>
        /// A way to check if the document has been changed (not) saved
        /// </summary>
        public bool IsModified
        {
            get { return GetPropertyValue(() => IsModified); }
            set { SetPropertyValue(() => IsModified, value); }
        }

        /// <summary>
        /// Indicates if the editor is in read only mode
        /// </summary>
        public bool IsReadOnly
        {
            get { return GetPropertyValue(() => IsReadOnly); }
            set { SetPropertyValue(() => IsReadOnly, value); }
        }

        /// <summary>
        /// Shows line numbers when TRUE
        /// </summary>
        public bool ShowLineNumbers
        {
            get { return GetPropertyValue(() => ShowLineNumbers); }
            set { SetPropertyValue(() => ShowLineNumbers, value); }
        }

        /// <summary>
        /// Enable or disable word wrapping
        /// </summary>
        public bool WordWrap
        {
            get { return GetPropertyValue(() => WordWrap); }
            set { SetPropertyValue(() => WordWrap, value); }
        }
        
        /// <summary>
        /// Syntax highlighting definition for the document
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return GetPropertyValue(() => SyntaxHighlighting); }
            set { SetPropertyValue(() => SyntaxHighlighting, value); }
        }

        /// <summary>
        /// Options control look of the text editor such as closing single/double quotes
        /// </summary>
        public TextEditorOptions Options
        {
            get { return GetPropertyValue(() => Options); }
            set { SetPropertyValue(() => Options, value); }
        }

        /// <summary>
        /// Controls the horizontal scroll bar visibility (see <see cref="ScrollBarVisibility"/>)
        /// </summary>
        public ScrollBarVisibility HorizontalScrollBarVisibility 
        {
            get { return GetPropertyValue(() => HorizontalScrollBarVisibility); }
            set { SetPropertyValue(() => HorizontalScrollBarVisibility, value); }
        }

        /// <summary>
        /// Controls the vertical scroll bar visibility (see <see cref="ScrollBarVisibility"/>)
        /// </summary>
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return GetPropertyValue(() => VerticalScrollBarVisibility); }
            set { SetPropertyValue(() => VerticalScrollBarVisibility, value); }
        }

        /// <summary>
        /// Gets or sets the document contents (Document.Text).
        /// This allows <see cref="TextEditor"/> to be use with "normal" WPF's bindings
        /// </summary>
        public string Text
        {
            // Filled from the editor whenever its text or document changes, so it follows the
            // editor's content.
            get { return GetPropertyValue(() => Text); }
            set { SetPropertyValue(() => Text, value); }
        }


        /// <summary>
        /// A amount of zooming applied to the text editor
        /// </summary>
        public int ZoomPercentage
        {
            get { return GetPropertyValue(() => ZoomPercentage); }
            set { SetPropertyValue(() => ZoomPercentage, value); }
        }

        /// <summary>
        /// Levels of zooming
        /// </summary>
        public List<string> ZoomLevels
        {
            get { return GetPropertyValue(() => ZoomLevels); }
            private set { SetPropertyValue(() => ZoomLevels, value); }

        }

        #endregion
        #region Undo/Redo

        /// <summary>
        /// Reads the editor directly and is announced again only after text or document changes.
        /// </summary>
        public bool CanUndo
        {
            get { return textEditor.CanUndo; }
        }

        public void Undo()
        {
            textEditor.Undo();
        }

        public bool CanRedo
        {
            get { return textEditor.CanRedo; }
        }

        public void Redo()
        {
            textEditor.Redo();
        }

        #endregion
        #region Cut,Copy, Paste, Delete

        /// <summary>
        /// Gets whether the text editor can currently cut text selected text.
        /// </summary>
        public bool CanCut
        {
            // True whenever any text is selected; re-announced when the selection changes.
            get { return textEditor.SelectionLength != 0; }
        }

        /// <summary>
        /// Cuts the currently selected text.
        /// </summary>
        public void Cut()
        {
            textEditor.Cut();
        }

        /// <summary>
        /// Gets whether the text editor can currently copy text selected text.
        /// </summary>
        public bool CanCopy
        {
            get { return textEditor.SelectionLength != 0; }
        }

        /// <summary>
        /// Copies the currently selected text.
        /// </summary>
        public void Copy()
        {
            textEditor.Copy();
        }

        /// <summary>
        /// Gets whether the text editor can currently paste text from the the clipboard
        /// </summary>
        public bool CanPaste
        {
            // Asks WPF's Paste command whether it can run against the TextArea. It returns false
            // before Initialize instead of reading a null editor.
            get { return textEditor != null && textEditor.TextArea != null && ApplicationCommands.Paste.CanExecute( null, textEditor.TextArea); }

        }

        /// <summary>
        /// Paste text from the the clipboard
        /// </summary>
        public void Paste()
        {
            textEditor.Paste();
        }

        /// <summary>
        /// Gets whether the text editor can clear all text
        /// </summary>
        public bool CanClear
        {
            // True for any non-empty text; re-announced after text or document changes.
            get { return textEditor.Text.Length > 0; }

        }

        public void Clear()
        {
            textEditor.Clear();
        }

        /// <summary>
        /// Gets whether the text editor can select all text
        /// </summary>
        public bool CanSelectAll
        {
            // False once the whole text is selected, and also for empty text, where 0 < 0 fails.
            get { return textEditor.SelectionLength < textEditor.Text.Length; }

        }

        public void SelectAll()
        {
            textEditor.SelectAll();
        }
        #endregion

        /// <summary>
        /// Maps percent to a scale factor on the TextArea's ScaleTransform; for example, 150
        /// becomes 1.5 on both axes. If LayoutTransform is no longer a ScaleTransform, nothing
        /// changes.
        /// </summary>
        private void ApplyZoom(int zoomPercentage)
        {
            if (zoomPercentage >= MIN_ZOOM && zoomPercentage <= MAX_ZOOM)
            {
                var scale = textEditor.TextArea.LayoutTransform as ScaleTransform;
                if (scale != null)
                    scale.ScaleX = scale.ScaleY = zoomPercentage / 100d;
            }
        }

        #region Event handlers
        /// <summary>
        /// Handles both TextChanged and DocumentChanged, so swapping the whole document also
        /// refreshes foldings, Text and the content-dependent Can* flags.
        /// </summary>
        void textEditor_TextOrDocumentChanged(object sender, EventArgs e)
        {
            // Apply document folding
            if (Document != null && foldingManager != null && FoldingStrategy != null)
                FoldingStrategy.UpdateFoldings(foldingManager, Document);
            
            // Copies the editor's content into the bindable Text property.
            Text = textEditor.Text;
            
            // These Can* properties read the editor directly, so they raise change notifications
            // here for bindings to re-query them.
            OnPropertyChanged(() => CanUndo);
            OnPropertyChanged(() => CanRedo);
            OnPropertyChanged(() => CanClear);
            OnPropertyChanged(() => CanSelectAll);
        }

        /// <summary>
        /// Ctrl plus the wheel adjusts zoom by one tenth of the wheel delta. A standard notch of
        /// 120 moves it by 10 points, so 100 becomes 110 scrolling up. From 25, scrolling down
        /// gives 15, which is clamped to 20.
        /// </summary>
        void textEditor_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                int newZoomPer = ZoomPercentage + e.Delta / 12;

                if (newZoomPer < MIN_ZOOM)
                    newZoomPer = MIN_ZOOM;

                if (newZoomPer > MAX_ZOOM)
                    newZoomPer = MAX_ZOOM ;

                ZoomPercentage = newZoomPer;
                // Marking the event handled stops the editor from also scrolling while zooming.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Selection changes affect cut, copy, paste and select-all availability; clear depends
        /// only on content and is not raised here.
        /// </summary>
        void TextArea_SelectionChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => CanCut);
            OnPropertyChanged(() => CanCopy);
            OnPropertyChanged(() => CanPaste);
            OnPropertyChanged(() => CanSelectAll);
        }
        #endregion

        #region Dispost pattern
        /// <summary>
        /// The disposed flag limits unhooking to the first call, while base.Dispose runs on every
        /// call. textEditor is null if Initialize never ran, so nothing is unhooked then.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (textEditor != null)
                    {
                        textEditor.TextChanged -= textEditor_TextOrDocumentChanged;
                        textEditor.DocumentChanged -= textEditor_TextOrDocumentChanged;
                        textEditor.PreviewMouseWheel -= textEditor_MouseWheel;
                        textEditor.TextArea.SelectionChanged -= TextArea_SelectionChanged;
                    }
                    if (foldingManager != null)
                    {
                        FoldingManager.Uninstall(foldingManager);
                        foldingManager = null;
                    }
                }
                disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
