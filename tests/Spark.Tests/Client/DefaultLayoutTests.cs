using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Spark.Client.Presentation.Docking;
using Xunit;

namespace Spark.Tests.Client
{
    /// <summary>
    /// The default layout shipped with the client (Layout.default.layout, restored by the windows page's Reset layout):
    /// the layout load gives each saved content the pane whose ContentId it carries.
    /// </summary>
    public class DefaultLayoutTests
    {
        [Fact]
        public void The_default_layout_docks_every_pane_of_the_full_client()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Layout.default.layout");
            var docked = XDocument.Load(file).Root.Element("RootPanel").Descendants("LayoutAnchorable")
                .Select(a => (string)a.Attribute("ContentId")).ToList();

            foreach (var pane in new[] { ToolPanesContentIds.MapList, ToolPanesContentIds.QuadList, ToolPanesContentIds.DeviceList,
                ToolPanesContentIds.ExportSummary, ToolPanesContentIds.NotificationCenter, ToolPanesContentIds.PtzControllerTool })
            {
                Assert.Contains(pane.ToString(), docked);
                Assert.False(AvalonDockExtensions.Layout.IsContentFloating(file, pane.ToString()));
            }
        }
    }
}
