using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Spark.Client.Presentation.Docking
{
    /// <summary>
    /// Position and size a content had as a floating window, as saved in the layout file.
    /// </summary>
    public class LayoutFloatingWindowPosition
    {
        public double FloatingLeft { get; set; }
        public double FloatingTop { get; set; }
        public double FloatingWidth { get; set; }
        public double FloatingHeight { get; set; }
        public bool IsMaximized { get; set; }
    }

    /// <summary>
    /// Reads the saved layout file (the XML the layout serializer writes) for what the loaded layout no longer tells.
    /// </summary>
    public static class AvalonDockExtensions
    {
        public static class Layout
        {
            /// <summary>
            /// True when the content with the given ContentId was saved inside a floating window.
            /// </summary>
            public static bool IsContentFloating(string layoutFileName, string contentId)
            {
                var element = FindContent(layoutFileName, contentId);
                return element != null && element.Ancestors().Any(a => a.Name.LocalName.EndsWith("FloatingWindow"));
            }

            /// <summary>
            /// The floating position saved for the content with the given ContentId, or null when the file or the content is missing.
            /// </summary>
            public static LayoutFloatingWindowPosition GetFloatingWindowPosition(string layoutFileName, string contentId)
            {
                var element = FindContent(layoutFileName, contentId);
                if (element == null)
                    return null;

                return new LayoutFloatingWindowPosition
                {
                    FloatingLeft = ReadDouble(element, "FloatingLeft"),
                    FloatingTop = ReadDouble(element, "FloatingTop"),
                    FloatingWidth = ReadDouble(element, "FloatingWidth"),
                    FloatingHeight = ReadDouble(element, "FloatingHeight"),
                    IsMaximized = string.Equals((string)element.Attribute("IsMaximized"), "true", StringComparison.OrdinalIgnoreCase)
                };
            }

            private static XElement FindContent(string layoutFileName, string contentId)
            {
                if (string.IsNullOrEmpty(layoutFileName) || !System.IO.File.Exists(layoutFileName))
                    return null;

                return XDocument.Load(layoutFileName).Descendants().FirstOrDefault(e => (string)e.Attribute("ContentId") == contentId);
            }

            private static double ReadDouble(XElement element, string name)
            {
                double value;
                var attribute = (string)element.Attribute(name);
                return attribute != null && double.TryParse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }
        }
    }
}
