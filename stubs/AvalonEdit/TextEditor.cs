// Stand-in for AvalonEdit's editor control: a TextEditor showing a TextDocument in a TextArea (a WPF text box that edits, selects, undoes and uses the clipboard for real).
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;

[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit")]
[assembly: XmlnsDefinition("http://icsharpcode.net/sharpdevelop/avalonedit", "ICSharpCode.AvalonEdit.Editing")]
[assembly: XmlnsPrefix("http://icsharpcode.net/sharpdevelop/avalonedit", "avalonedit")]

namespace ICSharpCode.AvalonEdit.Editing
{
    /// <summary>The editing surface of a TextEditor.</summary>
    public class TextArea : TextBox
    {
        public TextArea()
        {
            this.AcceptsReturn = true;
            this.AcceptsTab = true;
            this.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }
    }
}

namespace ICSharpCode.AvalonEdit
{
    /// <summary>Editing options (kept for the editor; the text box applies none of them).</summary>
    public class TextEditorOptions
    {
        public TextEditorOptions()
        {
            this.IndentationSize = 4;
            this.EnableHyperlinks = true;
        }

        public int IndentationSize { get; set; }
        public bool ConvertTabsToSpaces { get; set; }
        public bool EnableHyperlinks { get; set; }
        public bool ShowSpaces { get; set; }
        public bool ShowTabs { get; set; }
    }

    /// <summary>Shows and edits a TextDocument.</summary>
    public class TextEditor : Decorator
    {
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register("Document", typeof(TextDocument), typeof(TextEditor), new FrameworkPropertyMetadata(null, (d, e) => ((TextEditor)d).OnDocumentChanged((TextDocument)e.OldValue, (TextDocument)e.NewValue)));

        public static readonly DependencyProperty SyntaxHighlightingProperty =
            DependencyProperty.Register("SyntaxHighlighting", typeof(IHighlightingDefinition), typeof(TextEditor));

        public static readonly DependencyProperty OptionsProperty =
            DependencyProperty.Register("Options", typeof(TextEditorOptions), typeof(TextEditor), new FrameworkPropertyMetadata(new TextEditorOptions()));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, (d, e) => ((TextEditor)d).TextArea.IsReadOnly = (bool)e.NewValue));

        public static readonly DependencyProperty IsModifiedProperty =
            DependencyProperty.Register("IsModified", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ShowLineNumbersProperty =
            DependencyProperty.Register("ShowLineNumbers", typeof(bool), typeof(TextEditor));

        public static readonly DependencyProperty WordWrapProperty =
            DependencyProperty.Register("WordWrap", typeof(bool), typeof(TextEditor), new FrameworkPropertyMetadata(false, (d, e) => ((TextEditor)d).TextArea.TextWrapping = (bool)e.NewValue ? TextWrapping.Wrap : TextWrapping.NoWrap));

        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(TextEditor), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, (d, e) => ((TextEditor)d).TextArea.HorizontalScrollBarVisibility = (ScrollBarVisibility)e.NewValue));

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(TextEditor), new FrameworkPropertyMetadata(ScrollBarVisibility.Auto, (d, e) => ((TextEditor)d).TextArea.VerticalScrollBarVisibility = (ScrollBarVisibility)e.NewValue));

        private bool synchronizing;

        public TextEditor()
        {
            this.TextArea = new TextArea();
            this.TextArea.TextChanged += this.TextArea_TextChanged;
            this.Child = this.TextArea;
            this.Document = new TextDocument();
        }

        /// <summary>Raised when the text changes, by typing or through the document.</summary>
        public event EventHandler TextChanged;

        /// <summary>Raised when another document is shown.</summary>
        public event EventHandler DocumentChanged;

        public TextArea TextArea { get; private set; }

        public Encoding Encoding { get; set; }

        public TextDocument Document
        {
            get { return (TextDocument)this.GetValue(DocumentProperty); }
            set { this.SetValue(DocumentProperty, value); }
        }

        public IHighlightingDefinition SyntaxHighlighting
        {
            get { return (IHighlightingDefinition)this.GetValue(SyntaxHighlightingProperty); }
            set { this.SetValue(SyntaxHighlightingProperty, value); }
        }

        public TextEditorOptions Options
        {
            get { return (TextEditorOptions)this.GetValue(OptionsProperty); }
            set { this.SetValue(OptionsProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)this.GetValue(IsReadOnlyProperty); }
            set { this.SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>Whether the text changed since the document was shown.</summary>
        public bool IsModified
        {
            get { return (bool)this.GetValue(IsModifiedProperty); }
            set { this.SetValue(IsModifiedProperty, value); }
        }

        public bool ShowLineNumbers
        {
            get { return (bool)this.GetValue(ShowLineNumbersProperty); }
            set { this.SetValue(ShowLineNumbersProperty, value); }
        }

        public bool WordWrap
        {
            get { return (bool)this.GetValue(WordWrapProperty); }
            set { this.SetValue(WordWrapProperty, value); }
        }

        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)this.GetValue(HorizontalScrollBarVisibilityProperty); }
            set { this.SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)this.GetValue(VerticalScrollBarVisibilityProperty); }
            set { this.SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        public string Text
        {
            get { return this.Document != null ? this.Document.Text : string.Empty; }
            set
            {
                if (this.Document == null) this.Document = new TextDocument();
                this.Document.Text = value;
            }
        }

        public int SelectionStart
        {
            get { return this.TextArea.SelectionStart; }
            set { this.TextArea.SelectionStart = value; }
        }

        public int SelectionLength
        {
            get { return this.TextArea.SelectionLength; }
            set { this.TextArea.SelectionLength = value; }
        }

        public string SelectedText
        {
            get { return this.TextArea.SelectedText; }
        }

        public bool CanUndo
        {
            get { return this.TextArea.CanUndo; }
        }

        public bool CanRedo
        {
            get { return this.TextArea.CanRedo; }
        }

        public bool Undo()
        {
            return this.TextArea.Undo();
        }

        public bool Redo()
        {
            return this.TextArea.Redo();
        }

        public void Cut()
        {
            this.TextArea.Cut();
        }

        public void Copy()
        {
            this.TextArea.Copy();
        }

        public void Paste()
        {
            this.TextArea.Paste();
        }

        public void SelectAll()
        {
            this.TextArea.SelectAll();
        }

        public void Clear()
        {
            this.Text = string.Empty;
        }

        private void OnDocumentChanged(TextDocument oldDocument, TextDocument newDocument)
        {
            if (oldDocument != null) oldDocument.TextChanged -= this.Document_TextChanged;
            if (newDocument != null) newDocument.TextChanged += this.Document_TextChanged;

            this.ShowDocumentText();
            this.IsModified = false;
            this.DocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Document_TextChanged(object sender, EventArgs e)
        {
            if (!this.synchronizing) this.ShowDocumentText();
            this.IsModified = true;
            this.TextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ShowDocumentText()
        {
            this.synchronizing = true;
            try
            {
                this.TextArea.Text = this.Document != null ? this.Document.Text : string.Empty;
            }
            finally
            {
                this.synchronizing = false;
            }
        }

        private void TextArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.synchronizing) return;

            this.synchronizing = true;
            try
            {
                if (this.Document == null) this.Document = new TextDocument();
                this.Document.Text = this.TextArea.Text;
            }
            finally
            {
                this.synchronizing = false;
            }
        }
    }
}
