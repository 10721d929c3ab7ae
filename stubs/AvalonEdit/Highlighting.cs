// Stand-in for AvalonEdit's highlighting: definitions read from .xshd XML, and the manager that registers them by name and extension (no colouring is drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace ICSharpCode.AvalonEdit.Highlighting
{
    /// <summary>A named colour of a definition.</summary>
    public class HighlightingColor
    {
        public string Name { get; set; }
        public Color? Foreground { get; set; }
        public Color? Background { get; set; }
        public FontWeight? FontWeight { get; set; }
        public FontStyle? FontStyle { get; set; }
    }

    /// <summary>A text matched by a regular expression, shown in a colour.</summary>
    public class HighlightingRule
    {
        public Regex Regex { get; set; }
        public HighlightingColor Color { get; set; }
    }

    /// <summary>A range from a begin to an end expression, shown in a colour, with its own rules inside.</summary>
    public class HighlightingSpan
    {
        public Regex StartExpression { get; set; }
        public Regex EndExpression { get; set; }
        public HighlightingColor SpanColor { get; set; }
        public HighlightingRuleSet RuleSet { get; set; }
    }

    public class HighlightingRuleSet
    {
        public HighlightingRuleSet()
        {
            this.Spans = new List<HighlightingSpan>();
            this.Rules = new List<HighlightingRule>();
        }

        public string Name { get; set; }
        public IList<HighlightingSpan> Spans { get; private set; }
        public IList<HighlightingRule> Rules { get; private set; }
    }

    public interface IHighlightingDefinition
    {
        string Name { get; }
        HighlightingRuleSet MainRuleSet { get; }
        HighlightingRuleSet GetNamedRuleSet(string name);
        HighlightingColor GetNamedColor(string name);
        IEnumerable<HighlightingColor> NamedHighlightingColors { get; }
    }

    /// <summary>Finds a definition by name (for references between definitions).</summary>
    public interface IHighlightingDefinitionReferenceResolver
    {
        IHighlightingDefinition GetDefinition(string name);
    }

    /// <summary>The definitions known to the program, by name and by file extension.</summary>
    public class HighlightingManager : IHighlightingDefinitionReferenceResolver
    {
        private static readonly HighlightingManager instance = new HighlightingManager();
        private readonly object sync = new object();
        private readonly Dictionary<string, IHighlightingDefinition> byName = new Dictionary<string, IHighlightingDefinition>();
        private readonly Dictionary<string, IHighlightingDefinition> byExtension = new Dictionary<string, IHighlightingDefinition>(StringComparer.OrdinalIgnoreCase);

        public static HighlightingManager Instance
        {
            get { return instance; }
        }

        public IEnumerable<IHighlightingDefinition> HighlightingDefinitions
        {
            get { lock (this.sync) return this.byName.Values.ToList(); }
        }

        public void RegisterHighlighting(string name, string[] extensions, IHighlightingDefinition highlighting)
        {
            if (highlighting == null) throw new ArgumentNullException("highlighting");
            lock (this.sync)
            {
                if (name != null) this.byName[name] = highlighting;
                foreach (var extension in extensions ?? new string[0])
                {
                    this.byExtension[extension] = highlighting;
                }
            }
        }

        public IHighlightingDefinition GetDefinition(string name)
        {
            IHighlightingDefinition definition;
            lock (this.sync) return this.byName.TryGetValue(name, out definition) ? definition : null;
        }

        public IHighlightingDefinition GetDefinitionByExtension(string extension)
        {
            IHighlightingDefinition definition;
            lock (this.sync) return this.byExtension.TryGetValue(extension, out definition) ? definition : null;
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting.Xshd
{
    /// <summary>Reads a highlighting definition from .xshd XML (SyntaxDefinition with Color, RuleSet, Span, Keywords and Rule elements).</summary>
    public static class HighlightingLoader
    {
        public static IHighlightingDefinition Load(XmlReader reader, IHighlightingDefinitionReferenceResolver resolver)
        {
            if (reader == null) throw new ArgumentNullException("reader");
            var root = XDocument.Load(reader).Root;
            if (root == null || root.Name.LocalName != "SyntaxDefinition")
            {
                throw new HighlightingDefinitionInvalidException("The root element must be SyntaxDefinition.");
            }

            return new XshdDefinition(root, resolver);
        }

        private class XshdDefinition : IHighlightingDefinition
        {
            private readonly Dictionary<string, HighlightingColor> colors = new Dictionary<string, HighlightingColor>();
            private readonly Dictionary<string, HighlightingRuleSet> ruleSets = new Dictionary<string, HighlightingRuleSet>();
            private readonly IHighlightingDefinitionReferenceResolver resolver;

            public XshdDefinition(XElement root, IHighlightingDefinitionReferenceResolver resolver)
            {
                this.resolver = resolver;
                this.Name = (string)root.Attribute("name");

                foreach (var color in root.Elements().Where(e => e.Name.LocalName == "Color"))
                {
                    var c = ReadColor(color);
                    if (c.Name == null) throw new HighlightingDefinitionInvalidException("A named color needs a name.");
                    this.colors[c.Name] = c;
                }

                foreach (var ruleSet in root.Elements().Where(e => e.Name.LocalName == "RuleSet"))
                {
                    var set = this.ReadRuleSet(ruleSet);
                    if (set.Name == null)
                    {
                        if (this.MainRuleSet != null) throw new HighlightingDefinitionInvalidException("Only one main rule set is allowed.");
                        this.MainRuleSet = set;
                    }
                    else
                    {
                        this.ruleSets[set.Name] = set;
                    }
                }

                if (this.MainRuleSet == null) throw new HighlightingDefinitionInvalidException("The main rule set is missing.");
            }

            public string Name { get; private set; }

            public HighlightingRuleSet MainRuleSet { get; private set; }

            public IEnumerable<HighlightingColor> NamedHighlightingColors
            {
                get { return this.colors.Values; }
            }

            public HighlightingRuleSet GetNamedRuleSet(string name)
            {
                if (string.IsNullOrEmpty(name)) return this.MainRuleSet;
                HighlightingRuleSet set;
                return this.ruleSets.TryGetValue(name, out set) ? set : null;
            }

            public HighlightingColor GetNamedColor(string name)
            {
                HighlightingColor color;
                return name != null && this.colors.TryGetValue(name, out color) ? color : null;
            }

            private HighlightingRuleSet ReadRuleSet(XElement element)
            {
                var set = new HighlightingRuleSet { Name = (string)element.Attribute("name") };
                var ignoreCase = (bool?)element.Attribute("ignoreCase") ?? false;
                var options = RegexOptions.CultureInvariant | (ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);

                foreach (var child in element.Elements())
                {
                    switch (child.Name.LocalName)
                    {
                        case "Span":
                            var begin = child.Elements().FirstOrDefault(e => e.Name.LocalName == "Begin");
                            var end = child.Elements().FirstOrDefault(e => e.Name.LocalName == "End");
                            var inner = child.Elements().FirstOrDefault(e => e.Name.LocalName == "RuleSet");
                            set.Spans.Add(new HighlightingSpan
                            {
                                StartExpression = begin != null ? new Regex(begin.Value, options) : null,
                                EndExpression = end != null ? new Regex(end.Value, options) : null,
                                SpanColor = this.ColorOf(child),
                                RuleSet = inner != null ? this.ReadRuleSet(inner) : null
                            });
                            break;
                        case "Keywords":
                            var words = child.Elements().Where(e => e.Name.LocalName == "Word").Select(e => Regex.Escape(e.Value)).ToList();
                            if (words.Count > 0)
                            {
                                set.Rules.Add(new HighlightingRule { Regex = new Regex(@"\b(?>" + string.Join("|", words) + @")\b", options), Color = this.ColorOf(child) });
                            }
                            break;
                        case "Rule":
                            set.Rules.Add(new HighlightingRule { Regex = new Regex(child.Value, options), Color = this.ColorOf(child) });
                            break;
                    }
                }

                return set;
            }

            /// <summary>The colour an element names (color="Name" or color="Definition/Name") or sets inline.</summary>
            private HighlightingColor ColorOf(XElement element)
            {
                var name = (string)element.Attribute("color");
                if (name == null)
                {
                    return element.Attribute("foreground") != null || element.Attribute("fontWeight") != null ? ReadColor(element) : null;
                }

                var slash = name.LastIndexOf('/');
                if (slash >= 0)
                {
                    var other = this.resolver != null ? this.resolver.GetDefinition(name.Substring(0, slash)) : null;
                    if (other == null) throw new HighlightingDefinitionInvalidException("Unknown highlighting definition in " + name);
                    return other.GetNamedColor(name.Substring(slash + 1));
                }

                var color = this.GetNamedColor(name);
                if (color == null) throw new HighlightingDefinitionInvalidException("Unknown color " + name);
                return color;
            }

            private static HighlightingColor ReadColor(XElement element)
            {
                var color = new HighlightingColor { Name = (string)element.Attribute("name") };
                var foreground = (string)element.Attribute("foreground");
                var background = (string)element.Attribute("background");
                var weight = (string)element.Attribute("fontWeight");
                var style = (string)element.Attribute("fontStyle");
                if (foreground != null) color.Foreground = (Color)ColorConverter.ConvertFromString(foreground);
                if (background != null) color.Background = (Color)ColorConverter.ConvertFromString(background);
                if (weight != null) color.FontWeight = (FontWeight)new FontWeightConverter().ConvertFromInvariantString(weight);
                if (style != null) color.FontStyle = (FontStyle)new FontStyleConverter().ConvertFromInvariantString(style);
                return color;
            }
        }
    }
}

namespace ICSharpCode.AvalonEdit.Highlighting
{
    public class HighlightingDefinitionInvalidException : Exception
    {
        public HighlightingDefinitionInvalidException(string message)
            : base(message)
        {
        }
    }
}
