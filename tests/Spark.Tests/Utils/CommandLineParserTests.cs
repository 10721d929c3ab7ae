using Spark.Utils;
using Xunit;

namespace Spark.Tests.Utils
{
    public enum Mode { Full, ExportPlayer }

    public class Switches
    {
        [CommandLineParserSwitch("d", "directory")]
        [CommandLineParserAlias("dir")]
        public string Directory { get; set; }

        [CommandLineParserSwitch("n", "count")]
        public int Count { get; set; }

        [CommandLineParserSwitch("m", "mode")]
        public Mode Mode { get; set; }

        [CommandLineParserSwitch("r", "recursive")]
        public bool Recursive { get; set; }

        [CommandLineParserSwitch("v", "verbose")]
        public bool Verbose { get; set; }
    }

    public class CommandLineParserTests
    {
        private static (Switches, CommandLineParser) Parse(string line)
        {
            var switches = new Switches();
            var parser = new CommandLineParser(switches);
            parser.Parse(line);
            return (switches, parser);
        }

        [Fact]
        public void Each_switch_form_sets_its_property()
        {
            var (s, p) = Parse("app.exe /d:\"C:\\a b\" -n 42 --m ExportPlayer /r- -v");
            Assert.Equal("C:\\a b", s.Directory);
            Assert.Equal(42, s.Count);
            Assert.Equal(Mode.ExportPlayer, s.Mode);
            Assert.False(s.Recursive);
            Assert.True(s.Verbose);
            Assert.True(p.HasSwitch("r"));
            Assert.Equal("app.exe", p.ApplicationName);
        }

        [Fact]
        public void Alias_sets_the_switch_and_unknown_switch_is_reported()
        {
            var (s, p) = Parse("app.exe /dir:x /zz:1 /r+");
            Assert.Equal("x", s.Directory);
            Assert.True(s.Recursive);
            Assert.True(p.HasSwitch("d"));
            Assert.False(p.HasSwitch("n"));
            Assert.Contains("/zz:1", p.UnhandledSwitches);
        }
    }
}
