// Stand-in for AvalonEdit's document model: a text source and the editable document the editor shows.
using System;

namespace ICSharpCode.AvalonEdit.Document
{
    /// <summary>Read-only text.</summary>
    public interface ITextSource
    {
        string Text { get; }
        int TextLength { get; }
    }

    public class StringTextSource : ITextSource
    {
        private readonly string text;

        public StringTextSource(string text)
        {
            if (text == null) throw new ArgumentNullException("text");
            this.text = text;
        }

        public string Text
        {
            get { return this.text; }
        }

        public int TextLength
        {
            get { return this.text.Length; }
        }
    }

    /// <summary>The text an editor edits; raises TextChanged on each change.</summary>
    public class TextDocument : ITextSource
    {
        private string text;

        public TextDocument()
            : this(string.Empty)
        {
        }

        public TextDocument(ITextSource initialText)
            : this(initialText.Text)
        {
        }

        private TextDocument(string text)
        {
            this.text = text ?? string.Empty;
        }

        public event EventHandler TextChanged;

        public string Text
        {
            get { return this.text; }
            set
            {
                value = value ?? string.Empty;
                if (value == this.text) return;
                this.text = value;
                this.TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int TextLength
        {
            get { return this.text.Length; }
        }

        public string GetText(int offset, int length)
        {
            return this.text.Substring(offset, length);
        }

        public void Insert(int offset, string insertText)
        {
            this.Text = this.text.Insert(offset, insertText);
        }

        public void Remove(int offset, int length)
        {
            this.Text = this.text.Remove(offset, length);
        }
    }
}
