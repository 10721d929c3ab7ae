// Stand-in for AvalonEdit's folding: the foldings of a text area, kept by a manager and computed by a strategy (not drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;

namespace ICSharpCode.AvalonEdit.Folding
{
    /// <summary>A range of the text that can be folded.</summary>
    public class NewFolding
    {
        public NewFolding()
        {
        }

        public NewFolding(int start, int end)
        {
            if (end < start) throw new ArgumentException("end must be after start");
            this.StartOffset = start;
            this.EndOffset = end;
        }

        public int StartOffset { get; set; }
        public int EndOffset { get; set; }
        public string Name { get; set; }
        public bool DefaultClosed { get; set; }
    }

    /// <summary>A folding installed in a manager.</summary>
    public class FoldingSection
    {
        internal FoldingSection(int start, int end, string title, bool isFolded)
        {
            this.StartOffset = start;
            this.EndOffset = end;
            this.Title = title;
            this.IsFolded = isFolded;
        }

        public int StartOffset { get; private set; }
        public int EndOffset { get; private set; }
        public string Title { get; set; }
        public bool IsFolded { get; set; }
    }

    /// <summary>Keeps the foldings of one text area.</summary>
    public class FoldingManager
    {
        private static readonly List<FoldingManager> installed = new List<FoldingManager>();
        private readonly List<FoldingSection> foldings = new List<FoldingSection>();

        private FoldingManager(TextArea textArea)
        {
            this.TextArea = textArea;
        }

        public TextArea TextArea { get; private set; }

        public IEnumerable<FoldingSection> AllFoldings
        {
            get { return this.foldings.AsReadOnly(); }
        }

        public static FoldingManager Install(TextArea textArea)
        {
            if (textArea == null) throw new ArgumentNullException("textArea");
            lock (installed)
            {
                if (installed.Any(m => m.TextArea == textArea)) throw new InvalidOperationException("A folding manager is already installed on this text area.");
                var manager = new FoldingManager(textArea);
                installed.Add(manager);
                return manager;
            }
        }

        public static void Uninstall(FoldingManager manager)
        {
            if (manager == null) throw new ArgumentNullException("manager");
            lock (installed)
            {
                installed.Remove(manager);
            }

            manager.foldings.Clear();
        }

        /// <summary>Replaces the foldings with the new ones, keeping the folded state of those that stay; foldings past firstErrorOffset are kept as they were.</summary>
        public void UpdateFoldings(IEnumerable<NewFolding> newFoldings, int firstErrorOffset)
        {
            if (newFoldings == null) throw new ArgumentNullException("newFoldings");
            var kept = firstErrorOffset >= 0 ? this.foldings.Where(f => f.StartOffset >= firstErrorOffset).ToList() : new List<FoldingSection>();
            var updated = new List<FoldingSection>();
            foreach (var folding in newFoldings.OrderBy(f => f.StartOffset))
            {
                if (firstErrorOffset >= 0 && folding.StartOffset >= firstErrorOffset) continue;
                var old = this.foldings.FirstOrDefault(f => f.StartOffset == folding.StartOffset && f.EndOffset == folding.EndOffset);
                updated.Add(new FoldingSection(folding.StartOffset, folding.EndOffset, folding.Name, old != null ? old.IsFolded : folding.DefaultClosed));
            }

            this.foldings.Clear();
            this.foldings.AddRange(updated.Concat(kept).OrderBy(f => f.StartOffset));
        }
    }

    /// <summary>Computes the foldings of a document.</summary>
    public abstract class AbstractFoldingStrategy
    {
        public void UpdateFoldings(FoldingManager manager, TextDocument document)
        {
            int firstErrorOffset;
            var foldings = this.CreateNewFoldings(document, out firstErrorOffset);
            manager.UpdateFoldings(foldings, firstErrorOffset);
        }

        public abstract IEnumerable<NewFolding> CreateNewFoldings(TextDocument document, out int firstErrorOffset);
    }
}
