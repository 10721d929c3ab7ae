// Stand-in for AvalonDock's XML layout serializer: writes the docking manager's layout tree to a file and rebuilds it from one, asking the caller for each content.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    public class LayoutSerializationCallbackEventArgs : CancelEventArgs
    {
        public LayoutSerializationCallbackEventArgs(LayoutContent model, object previousContent)
        {
            Model = model;
            Content = previousContent;
        }

        public LayoutContent Model { get; private set; }

        /// <summary>The content to show for the model; set by the handler (it starts as the content that had the same ContentId).</summary>
        public object Content { get; set; }
    }

    /// <summary>
    /// Layout file format: one element per layout element (LayoutRoot, LayoutPanel, LayoutAnchorablePane,
    /// LayoutDocumentPane, LayoutAnchorable, LayoutDocument, LayoutAnchorableFloatingWindow,
    /// LayoutDocumentFloatingWindow), the root holding RootPanel, FloatingWindows and Hidden; contents carry
    /// ContentId, Title, IsSelected and their floating position.
    /// </summary>
    public class XmlLayoutSerializer
    {
        private readonly DockingManager manager;

        public XmlLayoutSerializer(DockingManager manager)
        {
            this.manager = manager;
        }

        public event EventHandler<LayoutSerializationCallbackEventArgs> LayoutSerializationCallback;

        public DockingManager Manager { get { return manager; } }

        public void Serialize(string filepath)
        {
            var root = manager.Layout;
            var doc = new XDocument(new XElement("LayoutRoot",
                new XElement("RootPanel", Write(root.RootPanel)),
                new XElement("FloatingWindows", root.FloatingWindows.Select(Write)),
                new XElement("Hidden", root.Hidden.Select(Write))));
            doc.Save(filepath);
        }

        public void Deserialize(string filepath)
        {
            if (!File.Exists(filepath))
                throw new FileNotFoundException("Layout file not found.", filepath);

            var xml = XDocument.Load(filepath).Root;
            if (xml == null || xml.Name != "LayoutRoot")
                throw new InvalidDataException("Not a layout file: " + filepath);

            var previous = manager.Layout.Descendents().OfType<LayoutContent>().Where(c => c.ContentId != null)
                .GroupBy(c => c.ContentId).ToDictionary(g => g.Key, g => g.First().Content);

            var root = new LayoutRoot();
            var panel = xml.Element("RootPanel")?.Elements().Select(Read).OfType<LayoutPanel>().FirstOrDefault();
            if (panel != null) root.RootPanel = panel;
            foreach (var w in (xml.Element("FloatingWindows")?.Elements() ?? Enumerable.Empty<XElement>()).Select(Read).OfType<LayoutFloatingWindow>())
                root.FloatingWindows.Add(w);
            foreach (var a in (xml.Element("Hidden")?.Elements() ?? Enumerable.Empty<XElement>()).Select(Read).OfType<LayoutAnchorable>())
                root.Hidden.Add(a);

            // the contents are handed to the callback once the tree stands, so each knows where it lies (visible, hidden)
            foreach (var content in root.Descendents().OfType<LayoutContent>().ToList())
            {
                object old;
                previous.TryGetValue(content.ContentId ?? string.Empty, out old);
                var args = new LayoutSerializationCallbackEventArgs(content, old);
                LayoutSerializationCallback?.Invoke(this, args);
                if (args.Cancel || args.Content == null)
                    content.Parent?.RemoveChild(content);
                else
                    content.Content = args.Content;
            }
            foreach (var w in root.FloatingWindows.Where(w => !((ILayoutContainer)w).Children.Any()).ToList())
                root.FloatingWindows.Remove(w);

            manager.Layout = root;
        }

        private static XElement Write(ILayoutElement element)
        {
            var x = new XElement(element.GetType().Name);
            var content = element as LayoutContent;
            if (content != null)
            {
                x.SetAttributeValue("ContentId", content.ContentId);
                x.SetAttributeValue("Title", content.Title);
                x.SetAttributeValue("IsSelected", content.IsSelected);
                x.SetAttributeValue("FloatingLeft", content.FloatingLeft);
                x.SetAttributeValue("FloatingTop", content.FloatingTop);
                x.SetAttributeValue("FloatingWidth", content.FloatingWidth);
                x.SetAttributeValue("FloatingHeight", content.FloatingHeight);
                x.SetAttributeValue("IsMaximized", content.IsMaximized);
                return x;
            }

            var panel = element as LayoutPanel;
            if (panel != null) x.SetAttributeValue("Orientation", panel.Orientation);
            var anchorablePane = element as LayoutAnchorablePane;
            if (anchorablePane != null) x.SetAttributeValue("Name", anchorablePane.Name);
            var documentPane = element as LayoutDocumentPane;
            if (documentPane != null) x.SetAttributeValue("Name", documentPane.Name);

            var container = element as ILayoutContainer;
            if (container != null) x.Add(container.Children.Select(Write));
            return x;
        }

        private static ILayoutElement Read(XElement x)
        {
            switch (x.Name.LocalName)
            {
                case "LayoutPanel":
                    var panel = new LayoutPanel { Orientation = (Orientation)Enum.Parse(typeof(Orientation), (string)x.Attribute("Orientation") ?? "Horizontal") };
                    foreach (var c in x.Elements().Select(Read).OfType<ILayoutPanelElement>()) panel.Children.Add(c);
                    return panel;
                case "LayoutAnchorablePane":
                    var pane = new LayoutAnchorablePane { Name = (string)x.Attribute("Name") };
                    foreach (var c in x.Elements().Select(Read).OfType<LayoutAnchorable>()) pane.Children.Add(c);
                    return pane;
                case "LayoutDocumentPane":
                    var docs = new LayoutDocumentPane { Name = (string)x.Attribute("Name") };
                    foreach (var c in x.Elements().Select(Read).OfType<LayoutContent>()) docs.Children.Add(c);
                    return docs;
                case "LayoutAnchorableFloatingWindow":
                case "LayoutDocumentFloatingWindow":
                    LayoutFloatingWindow window = x.Name.LocalName == "LayoutAnchorableFloatingWindow" ? (LayoutFloatingWindow)new LayoutAnchorableFloatingWindow() : new LayoutDocumentFloatingWindow();
                    foreach (var c in x.Elements().Select(Read).Where(c => c != null)) window.Children.Add(c);
                    return window;
                case "LayoutAnchorable":
                case "LayoutDocument":
                    LayoutContent content = x.Name.LocalName == "LayoutAnchorable" ? (LayoutContent)new LayoutAnchorable() : new LayoutDocument();
                    content.ContentId = (string)x.Attribute("ContentId");
                    content.Title = (string)x.Attribute("Title");
                    content.IsSelected = (bool?)x.Attribute("IsSelected") ?? false;
                    content.FloatingLeft = (double?)x.Attribute("FloatingLeft") ?? 0;
                    content.FloatingTop = (double?)x.Attribute("FloatingTop") ?? 0;
                    content.FloatingWidth = (double?)x.Attribute("FloatingWidth") ?? 0;
                    content.FloatingHeight = (double?)x.Attribute("FloatingHeight") ?? 0;
                    content.IsMaximized = (bool?)x.Attribute("IsMaximized") ?? false;
                    return content;
            }
            return null;
        }
    }
}
