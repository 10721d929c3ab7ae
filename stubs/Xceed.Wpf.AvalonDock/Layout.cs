// Stand-in for AvalonDock's layout model: root, panels, anchorable and document panes, contents and floating windows, with the tree queries callers use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public interface ILayoutElement
    {
        ILayoutContainer Parent { get; }
        LayoutRoot Root { get; }
    }

    public interface ILayoutContainer : ILayoutElement
    {
        IEnumerable<ILayoutElement> Children { get; }
        void RemoveChild(ILayoutElement element);
    }

    /// <summary>What a layout panel can hold: panes and other panels.</summary>
    public interface ILayoutPanelElement : ILayoutElement
    {
    }

    public interface ILayoutUpdateStrategy
    {
        bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer);
        void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown);
        bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer);
        void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown);
    }

    public abstract class LayoutElement : ILayoutElement, INotifyPropertyChanged
    {
        private ILayoutContainer parent;

        public event PropertyChangedEventHandler PropertyChanged;

        public ILayoutContainer Parent
        {
            get { return parent; }
            internal set { parent = value; OnPropertyChanged("Parent"); }
        }

        public virtual LayoutRoot Root
        {
            get
            {
                ILayoutElement e = this;
                while (e.Parent != null) e = e.Parent;
                return e as LayoutRoot;
            }
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Tells the root that the tree changed, so the docking manager shows it again.</summary>
        protected internal void RaiseLayoutChanged()
        {
            Root?.OnUpdated();
        }
    }

    /// <summary>A layout element holding children; the children know it as their parent.</summary>
    [ContentProperty("Children")]
    public abstract class LayoutGroup<T> : LayoutElement, ILayoutContainer where T : class, ILayoutElement
    {
        private readonly ObservableCollection<T> children = new ObservableCollection<T>();

        protected LayoutGroup()
        {
            children.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null)
                    foreach (LayoutElement c in e.OldItems.OfType<LayoutElement>()) if (c.Parent == this) c.Parent = null;
                if (e.NewItems != null)
                    foreach (LayoutElement c in e.NewItems.OfType<LayoutElement>())
                    {
                        if (c.Parent != null && c.Parent != this) c.Parent.RemoveChild(c);
                        c.Parent = this;
                    }
                RaiseLayoutChanged();
            };
        }

        public string Name { get; set; }

        public ObservableCollection<T> Children { get { return children; } }

        IEnumerable<ILayoutElement> ILayoutContainer.Children { get { return children.Cast<ILayoutElement>(); } }

        public void RemoveChild(ILayoutElement element)
        {
            children.Remove(element as T);
        }
    }

    public class LayoutPanel : LayoutGroup<ILayoutPanelElement>, ILayoutPanelElement
    {
        public Orientation Orientation { get; set; }
    }

    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>, ILayoutPanelElement
    {
    }

    public class LayoutDocumentPane : LayoutGroup<LayoutContent>, ILayoutPanelElement
    {
    }

    /// <summary>A piece of content (a view model) placed in the layout.</summary>
    public abstract class LayoutContent : LayoutElement
    {
        private string title;
        private object content;
        private bool isSelected;
        private bool isActive;

        /// <summary>Container the content left when it was floated or hidden, where Dock puts it back.</summary>
        internal ILayoutContainer PreviousContainer { get; set; }

        public string Title { get { return title; } set { title = value; OnPropertyChanged("Title"); RaiseLayoutChanged(); } }
        public string ContentId { get; set; }
        public object Content { get { return content; } set { content = value; OnPropertyChanged("Content"); RaiseLayoutChanged(); } }
        public bool IsSelected { get { return isSelected; } set { isSelected = value; OnPropertyChanged("IsSelected"); } }
        public bool IsActive { get { return isActive; } set { isActive = value; OnPropertyChanged("IsActive"); if (value) { IsSelected = true; Root?.SetActiveContent(this); } } }
        public double FloatingLeft { get; set; }
        public double FloatingTop { get; set; }
        public double FloatingWidth { get; set; }
        public double FloatingHeight { get; set; }
        public bool IsMaximized { get; set; }

        public bool IsFloating { get { return this.FindParent<LayoutFloatingWindow>() != null; } }

        /// <summary>Moves the content into a floating window of its own.</summary>
        public void Float()
        {
            var root = Root;
            if (root == null || IsFloating) return;
            PreviousContainer = Parent;
            Parent.RemoveChild(this);
            root.FloatingWindows.Add(CreateFloatingWindow());
        }

        protected abstract LayoutFloatingWindow CreateFloatingWindow();

        /// <summary>Puts the content back where it was before floating (or in the first pane of its kind).</summary>
        public virtual void Dock()
        {
            var root = Root ?? (PreviousContainer != null ? PreviousContainer.Root : null);
            if (root == null) return;
            var window = this.FindParent<LayoutFloatingWindow>();
            var target = PreviousContainer != null && PreviousContainer.Root == root ? PreviousContainer : DefaultContainer(root);
            Parent?.RemoveChild(this);
            if (window != null && !window.Children.Any()) root.FloatingWindows.Remove(window);
            AddTo(target);
            PreviousContainer = null;
        }

        /// <summary>Moves the content into the documents pane.</summary>
        public void DockAsDocument()
        {
            var root = Root;
            if (root == null) return;
            var window = this.FindParent<LayoutFloatingWindow>();
            Parent.RemoveChild(this);
            if (window != null && !window.Children.Any()) root.FloatingWindows.Remove(window);
            root.GetOrCreateDocumentPane().Children.Add(this);
            IsActive = true;
        }

        public void Close()
        {
            var root = Root;
            var window = this.FindParent<LayoutFloatingWindow>();
            Parent?.RemoveChild(this);
            if (root != null && window != null && !window.Children.Any()) root.FloatingWindows.Remove(window);
        }

        internal abstract ILayoutContainer DefaultContainer(LayoutRoot root);

        internal void AddTo(ILayoutContainer container)
        {
            var docs = container as LayoutDocumentPane;
            if (docs != null) { docs.Children.Add(this); return; }
            var pane = container as LayoutAnchorablePane;
            if (pane != null && this is LayoutAnchorable) { pane.Children.Add((LayoutAnchorable)this); return; }
            DefaultContainer(Root ?? container.Root).Let(c => AddTo(c));
        }
    }

    public class LayoutAnchorable : LayoutContent
    {
        public bool IsVisible { get { return Parent != null && !IsHidden; } }

        public bool IsHidden { get { return Root != null && Root.Hidden.Contains(this); } }

        /// <summary>Hides the anchorable, keeping it in the root's hidden list so that Show puts it back.</summary>
        public void Hide(bool cancelable = true)
        {
            var root = Root;
            if (root == null || IsHidden) return;
            PreviousContainer = Parent;
            Parent.RemoveChild(this);
            root.Hidden.Add(this);
            OnPropertyChanged("IsVisible");
        }

        public void Show()
        {
            if (!IsHidden) return;
            var root = Root;
            root.Hidden.Remove(this);
            AddTo(PreviousContainer != null && PreviousContainer.Root == root ? PreviousContainer : DefaultContainer(root));
            PreviousContainer = null;
            OnPropertyChanged("IsVisible");
        }

        public override void Dock()
        {
            if (IsHidden) { Show(); return; }
            base.Dock();
        }

        protected override LayoutFloatingWindow CreateFloatingWindow()
        {
            var pane = new LayoutAnchorablePane();
            pane.Children.Add(this);
            var window = new LayoutAnchorableFloatingWindow();
            window.Children.Add(pane);
            return window;
        }

        internal override ILayoutContainer DefaultContainer(LayoutRoot root)
        {
            return root.GetOrCreateAnchorablePane();
        }
    }

    public class LayoutDocument : LayoutContent
    {
        protected override LayoutFloatingWindow CreateFloatingWindow()
        {
            var window = new LayoutDocumentFloatingWindow();
            window.Children.Add(this);
            return window;
        }

        internal override ILayoutContainer DefaultContainer(LayoutRoot root)
        {
            return root.GetOrCreateDocumentPane();
        }
    }

    public abstract class LayoutFloatingWindow : LayoutGroup<ILayoutElement>
    {
    }

    public class LayoutAnchorableFloatingWindow : LayoutFloatingWindow
    {
    }

    public class LayoutDocumentFloatingWindow : LayoutFloatingWindow
    {
    }

    /// <summary>Root of the layout: the main panel, the floating windows and the hidden anchorables.</summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement, ILayoutContainer
    {
        private LayoutPanel rootPanel;

        public event EventHandler Updated;
        internal event EventHandler<LayoutContent> ActiveContentChanged;

        public LayoutRoot()
        {
            FloatingWindows = new ObservableCollection<LayoutFloatingWindow>();
            Hidden = new ObservableCollection<LayoutAnchorable>();
            FloatingWindows.CollectionChanged += (s, e) => Adopt(e);
            Hidden.CollectionChanged += (s, e) => Adopt(e);
            RootPanel = new LayoutPanel();
        }

        public LayoutPanel RootPanel
        {
            get { return rootPanel; }
            set { if (rootPanel != null) rootPanel.Parent = null; rootPanel = value ?? new LayoutPanel(); rootPanel.Parent = this; OnUpdated(); }
        }

        public ObservableCollection<LayoutFloatingWindow> FloatingWindows { get; private set; }

        public ObservableCollection<LayoutAnchorable> Hidden { get; private set; }

        public override LayoutRoot Root { get { return this; } }

        public IEnumerable<ILayoutElement> Children
        {
            get { return new ILayoutElement[] { RootPanel }.Concat(FloatingWindows).Concat(Hidden); }
        }

        public void RemoveChild(ILayoutElement element)
        {
            if (element == rootPanel) RootPanel = null;
            FloatingWindows.Remove(element as LayoutFloatingWindow);
            Hidden.Remove(element as LayoutAnchorable);
        }

        internal void OnUpdated()
        {
            Updated?.Invoke(this, EventArgs.Empty);
        }

        internal void SetActiveContent(LayoutContent content)
        {
            ActiveContentChanged?.Invoke(this, content);
        }

        internal LayoutDocumentPane GetOrCreateDocumentPane()
        {
            var pane = this.Descendents().OfType<LayoutDocumentPane>().FirstOrDefault(p => p.FindParent<LayoutFloatingWindow>() == null);
            if (pane == null) RootPanel.Children.Add(pane = new LayoutDocumentPane());
            return pane;
        }

        internal LayoutAnchorablePane GetOrCreateAnchorablePane()
        {
            var pane = this.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault(p => p.FindParent<LayoutFloatingWindow>() == null);
            if (pane == null) RootPanel.Children.Add(pane = new LayoutAnchorablePane());
            return pane;
        }

        private void Adopt(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (LayoutElement c in e.OldItems) if (c.Parent == this) c.Parent = null;
            if (e.NewItems != null)
                foreach (LayoutElement c in e.NewItems) c.Parent = this;
            OnUpdated();
        }
    }

    public static class LayoutExtensions
    {
        /// <summary>Every element under the given one, depth first.</summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            var container = element as ILayoutContainer;
            if (container == null) yield break;
            foreach (var child in container.Children.ToList())
            {
                yield return child;
                foreach (var d in child.Descendents()) yield return d;
            }
        }

        /// <summary>The nearest ancestor of the given type, or null.</summary>
        public static T FindParent<T>(this ILayoutElement element) where T : class
        {
            for (var p = element.Parent; p != null; p = p.Parent)
            {
                var found = p as T;
                if (found != null) return found;
            }
            return null;
        }

        internal static void Let<T>(this T value, Action<T> action) where T : class
        {
            if (value != null) action(value);
        }
    }
}
