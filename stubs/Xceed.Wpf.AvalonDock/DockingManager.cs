// Stand-in for AvalonDock's DockingManager: keeps the layout tree fed from DocumentsSource/AnchorablesSource and shows it plainly (panes as tab controls, floating contents in windows of their own).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Themes;

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// The item a content is shown through: its style (from LayoutItemContainerStyleSelector, bound to the
    /// content as DataContext) sets Title, ContentId, IsSelected and IsActive, which go to the layout model.
    /// </summary>
    public class LayoutItem : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LayoutItem), new PropertyMetadata(null, (d, e) => ((LayoutItem)d).Model.Title = (string)e.NewValue));
        public static readonly DependencyProperty ContentIdProperty = DependencyProperty.Register("ContentId", typeof(string), typeof(LayoutItem), new PropertyMetadata(null, (d, e) => ((LayoutItem)d).Model.ContentId = (string)e.NewValue));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(LayoutItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LayoutItem)d).Model.IsSelected = (bool)e.NewValue));
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(LayoutItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => { if ((bool)e.NewValue) ((LayoutItem)d).Model.IsActive = true; }));

        internal LayoutItem(LayoutContent model)
        {
            Model = model;
        }

        public LayoutContent Model { get; private set; }
        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }
        public string ContentId { get { return (string)GetValue(ContentIdProperty); } set { SetValue(ContentIdProperty, value); } }
        public bool IsSelected { get { return (bool)GetValue(IsSelectedProperty); } set { SetValue(IsSelectedProperty, value); } }
        public bool IsActive { get { return (bool)GetValue(IsActiveProperty); } set { SetValue(IsActiveProperty, value); } }
    }

    [System.Windows.Markup.ContentProperty("Layout")]
    public class DockingManager : Control
    {
        public static readonly DependencyProperty LayoutProperty = DependencyProperty.Register("Layout", typeof(LayoutRoot), typeof(DockingManager), new PropertyMetadata(null, (d, e) => ((DockingManager)d).OnLayoutChanged((LayoutRoot)e.OldValue, (LayoutRoot)e.NewValue)));
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register("Theme", typeof(Theme), typeof(DockingManager), new PropertyMetadata(null, (d, e) => ((DockingManager)d).OnThemeChanged((Theme)e.OldValue, (Theme)e.NewValue)));
        public static readonly DependencyProperty DocumentsSourceProperty = DependencyProperty.Register("DocumentsSource", typeof(IEnumerable), typeof(DockingManager), new PropertyMetadata(null, (d, e) => ((DockingManager)d).OnSourceChanged(e, false)));
        public static readonly DependencyProperty AnchorablesSourceProperty = DependencyProperty.Register("AnchorablesSource", typeof(IEnumerable), typeof(DockingManager), new PropertyMetadata(null, (d, e) => ((DockingManager)d).OnSourceChanged(e, true)));
        public static readonly DependencyProperty ActiveContentProperty = DependencyProperty.Register("ActiveContent", typeof(object), typeof(DockingManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DockingManager)d).OnActiveContentChanged(e.NewValue)));
        public static readonly DependencyProperty LayoutUpdateStrategyProperty = DependencyProperty.Register("LayoutUpdateStrategy", typeof(ILayoutUpdateStrategy), typeof(DockingManager));
        public static readonly DependencyProperty LayoutItemTemplateSelectorProperty = DependencyProperty.Register("LayoutItemTemplateSelector", typeof(DataTemplateSelector), typeof(DockingManager), new PropertyMetadata(null, (d, e) => ((DockingManager)d).Refresh()));
        public static readonly DependencyProperty LayoutItemContainerStyleSelectorProperty = DependencyProperty.Register("LayoutItemContainerStyleSelector", typeof(StyleSelector), typeof(DockingManager));

        private readonly Dictionary<LayoutContent, LayoutItem> items = new Dictionary<LayoutContent, LayoutItem>();
        private readonly Dictionary<LayoutFloatingWindow, LayoutFloatingWindowControl> floatingWindows = new Dictionary<LayoutFloatingWindow, LayoutFloatingWindowControl>();
        private readonly ContentPresenter host = new ContentPresenter();
        private ResourceDictionary themeResources;
        private bool refreshQueued;

        public DockingManager()
        {
            Template = new ControlTemplate(typeof(DockingManager)) { VisualTree = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Host") };
            Layout = new LayoutRoot();
        }

        public LayoutRoot Layout { get { return (LayoutRoot)GetValue(LayoutProperty); } set { SetValue(LayoutProperty, value); } }
        public Theme Theme { get { return (Theme)GetValue(ThemeProperty); } set { SetValue(ThemeProperty, value); } }
        public IEnumerable DocumentsSource { get { return (IEnumerable)GetValue(DocumentsSourceProperty); } set { SetValue(DocumentsSourceProperty, value); } }
        public IEnumerable AnchorablesSource { get { return (IEnumerable)GetValue(AnchorablesSourceProperty); } set { SetValue(AnchorablesSourceProperty, value); } }
        public object ActiveContent { get { return GetValue(ActiveContentProperty); } set { SetValue(ActiveContentProperty, value); } }
        public ILayoutUpdateStrategy LayoutUpdateStrategy { get { return (ILayoutUpdateStrategy)GetValue(LayoutUpdateStrategyProperty); } set { SetValue(LayoutUpdateStrategyProperty, value); } }
        public DataTemplateSelector LayoutItemTemplateSelector { get { return (DataTemplateSelector)GetValue(LayoutItemTemplateSelectorProperty); } set { SetValue(LayoutItemTemplateSelectorProperty, value); } }
        public StyleSelector LayoutItemContainerStyleSelector { get { return (StyleSelector)GetValue(LayoutItemContainerStyleSelectorProperty); } set { SetValue(LayoutItemContainerStyleSelectorProperty, value); } }

        /// <summary>The windows showing the floating contents.</summary>
        public IEnumerable<LayoutFloatingWindowControl> FloatingWindows { get { return floatingWindows.Values.ToList(); } }

        /// <summary>The window showing the floating content with the given ContentId, or null when it is docked.</summary>
        public LayoutFloatingWindowControl GetFloatingWindowOfContent(string contentId)
        {
            return floatingWindows.Where(p => p.Key.Descendents().OfType<LayoutContent>().Any(c => c.ContentId == contentId)).Select(p => p.Value).FirstOrDefault();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var presenter = GetTemplateChild("PART_Host") as ContentPresenter;
            if (presenter != null) presenter.Content = host;
            Refresh();
        }

        private void OnLayoutChanged(LayoutRoot oldLayout, LayoutRoot newLayout)
        {
            if (oldLayout != null)
            {
                oldLayout.Updated -= Layout_Updated;
                oldLayout.ActiveContentChanged -= Layout_ActiveContentChanged;
            }
            if (newLayout != null)
            {
                newLayout.Updated += Layout_Updated;
                newLayout.ActiveContentChanged += Layout_ActiveContentChanged;
                if (oldLayout != null)
                {
                    // Sources' items the new layout lacks are inserted again, as when they are added.
                    AddMissing(DocumentsSource, false);
                    AddMissing(AnchorablesSource, true);
                }
            }
            Refresh();
        }

        private void OnThemeChanged(Theme oldTheme, Theme newTheme)
        {
            if (themeResources != null) Resources.MergedDictionaries.Remove(themeResources);
            themeResources = newTheme != null ? new ResourceDictionary { Source = newTheme.GetResourceUri() } : null;
            if (themeResources != null) Resources.MergedDictionaries.Add(themeResources);
        }

        private void OnSourceChanged(DependencyPropertyChangedEventArgs e, bool anchorables)
        {
            var oldNotify = e.OldValue as INotifyCollectionChanged;
            if (oldNotify != null) oldNotify.CollectionChanged -= anchorables ? (NotifyCollectionChangedEventHandler)AnchorablesSource_CollectionChanged : DocumentsSource_CollectionChanged;
            if (e.OldValue != null) RemoveContents(((IEnumerable)e.OldValue).Cast<object>().ToList());
            var newNotify = e.NewValue as INotifyCollectionChanged;
            if (newNotify != null) newNotify.CollectionChanged += anchorables ? (NotifyCollectionChangedEventHandler)AnchorablesSource_CollectionChanged : DocumentsSource_CollectionChanged;
            AddMissing((IEnumerable)e.NewValue, anchorables);
        }

        private void DocumentsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SourceChanged(e, DocumentsSource, false);
        }

        private void AnchorablesSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SourceChanged(e, AnchorablesSource, true);
        }

        private void SourceChanged(NotifyCollectionChangedEventArgs e, IEnumerable source, bool anchorables)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                var kept = source.Cast<object>().ToList();
                RemoveContents(Layout.Descendents().OfType<LayoutContent>().Where(c => (c is LayoutAnchorable) == anchorables && !kept.Contains(c.Content)).Select(c => c.Content).ToList());
            }
            if (e.OldItems != null) RemoveContents(e.OldItems.Cast<object>().ToList());
            AddMissing(source, anchorables);
        }

        private void AddMissing(IEnumerable source, bool anchorables)
        {
            if (source == null || Layout == null) return;
            var shown = Layout.Descendents().OfType<LayoutContent>().Select(c => c.Content).ToList();
            foreach (var content in source.Cast<object>().Where(c => !shown.Contains(c)).ToList())
            {
                if (anchorables)
                {
                    var anchorable = new LayoutAnchorable { Content = content };
                    BindItem(anchorable);
                    var strategy = LayoutUpdateStrategy;
                    if (strategy == null || !strategy.BeforeInsertAnchorable(Layout, anchorable, null))
                        Layout.GetOrCreateAnchorablePane().Children.Add(anchorable);
                    if (strategy != null) strategy.AfterInsertAnchorable(Layout, anchorable);
                }
                else
                {
                    var document = new LayoutDocument { Content = content };
                    BindItem(document);
                    var strategy = LayoutUpdateStrategy;
                    if (strategy == null || !strategy.BeforeInsertDocument(Layout, document, null))
                        Layout.GetOrCreateDocumentPane().Children.Add(document);
                    if (strategy != null) strategy.AfterInsertDocument(Layout, document);
                }
            }
        }

        private void RemoveContents(IList<object> contents)
        {
            foreach (var model in Layout.Descendents().OfType<LayoutContent>().Where(c => contents.Contains(c.Content)).ToList())
            {
                model.Close();
                items.Remove(model);
            }
        }

        /// <summary>Gives the model its item, styled by the container style selector and bound to the content.</summary>
        private LayoutItem BindItem(LayoutContent model)
        {
            LayoutItem item;
            if (items.TryGetValue(model, out item)) return item;
            item = new LayoutItem(model) { DataContext = model.Content };
            var selector = LayoutItemContainerStyleSelector;
            var style = selector != null ? selector.SelectStyle(model.Content, item) : null;
            if (style != null) item.Style = style;
            items[model] = item;
            return item;
        }

        private void Layout_Updated(object sender, EventArgs e)
        {
            if (refreshQueued) return;
            refreshQueued = true;
            Dispatcher.BeginInvoke(new Action(Refresh));
        }

        private void Layout_ActiveContentChanged(object sender, LayoutContent content)
        {
            ActiveContent = content.Content;
        }

        private void OnActiveContentChanged(object content)
        {
            var model = Layout?.Descendents().OfType<LayoutContent>().FirstOrDefault(c => c.Content == content);
            if (model != null && !model.IsActive) model.IsActive = true;
            var window = model != null ? model.FindParent<LayoutFloatingWindow>() : null;
            LayoutFloatingWindowControl control;
            if (window != null && floatingWindows.TryGetValue(window, out control)) control.Activate();
        }

        /// <summary>Builds the view of the layout again: the main panel here, one window per floating window.</summary>
        private void Refresh()
        {
            refreshQueued = false;
            if (Layout == null) return;

            foreach (var model in Layout.Descendents().OfType<LayoutContent>()) BindItem(model);
            host.Content = BuildPanel(Layout.RootPanel);

            foreach (var closed in floatingWindows.Keys.Except(Layout.FloatingWindows).ToList())
            {
                // Taken out of the list first, so that closing it does not dock its contents again.
                var control = floatingWindows[closed];
                floatingWindows.Remove(closed);
                control.Close();
            }
            foreach (var window in Layout.FloatingWindows)
            {
                LayoutFloatingWindowControl control;
                if (!floatingWindows.TryGetValue(window, out control))
                {
                    var first = window.Descendents().OfType<LayoutContent>().FirstOrDefault();
                    control = window is LayoutDocumentFloatingWindow ? (LayoutFloatingWindowControl)new LayoutDocumentFloatingWindowControl(window) : new LayoutAnchorableFloatingWindowControl(window);
                    control.Owner = Window.GetWindow(this);
                    if (first != null && first.FloatingWidth > 0)
                    {
                        control.Left = first.FloatingLeft; control.Top = first.FloatingTop;
                        control.Width = first.FloatingWidth; control.Height = first.FloatingHeight;
                    }
                    floatingWindows[window] = control;
                    control.Closed += (s, e) => { if (floatingWindows.Remove(window)) foreach (var c in window.Descendents().OfType<LayoutContent>().ToList()) c.Dock(); };
                    control.Show();
                }
                control.Content = BuildPanel(window);
            }
        }

        private UIElement BuildPanel(ILayoutElement element)
        {
            var panel = element as LayoutPanel;
            if (panel != null)
            {
                var grid = new Grid();
                var index = 0;
                foreach (var child in panel.Children)
                {
                    var view = BuildPanel(child);
                    if (panel.Orientation == Orientation.Horizontal) { grid.ColumnDefinitions.Add(new ColumnDefinition()); Grid.SetColumn(view, index++); }
                    else { grid.RowDefinitions.Add(new RowDefinition()); Grid.SetRow(view, index++); }
                    grid.Children.Add(view);
                }
                return grid;
            }

            var container = element as ILayoutContainer;
            var tabs = new TabControl();
            foreach (var content in (container != null ? container.Descendents() : Enumerable.Empty<ILayoutElement>()).OfType<LayoutContent>())
            {
                var item = BindItem(content);
                var tab = new TabItem
                {
                    Header = content.Title,
                    Content = new ContentPresenter { Content = content.Content, ContentTemplateSelector = LayoutItemTemplateSelector },
                    IsSelected = content.IsSelected,
                };
                var model = content;
                tab.GotFocus += (s, e) => model.IsActive = true;
                tabs.Items.Add(tab);
            }
            return tabs;
        }
    }
}
