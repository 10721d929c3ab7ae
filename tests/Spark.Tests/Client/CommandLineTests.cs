using System;
using System.IO;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.Utils;
using Xunit;

namespace Spark.Tests.Client
{
    /// <summary>
    /// The client's command line as App() takes it: parsed by the switch attributes of
    /// CommandLineUtilities.Parameters, then validated for the boot mode (false ends the client with
    /// ExitCodes.ERROR_WRONG_CMDLINE_PARAMETERS).
    /// </summary>
    public class CommandLineTests
    {
        private static CommandLineUtilities.Parameters Parse(string arguments)
        {
            var parameters = new CommandLineUtilities.Parameters();
            new CommandLineParser(parameters).Parse("Spark.Client.exe " + arguments);
            return parameters;
        }

        [Fact]
        public void Without_switches_the_client_boots_full()
        {
            var parameters = Parse("");

            Assert.Equal(ApplicationBootMode.Full, parameters.BootMode);
            Assert.True(CommandLineUtilities.ValidateParameters(parameters));
        }

        [Theory]
        [InlineData("/m:Dashboard", "Dashboard")]
        [InlineData("/bootmode:exportplayer", "ExportPlayer")]
        [InlineData("/m:SingleCamera", "SingleCamera")]
        [InlineData("/m:Full /i:127.0.0.1 /e:LiveAuto", "Full")]
        public void Boot_mode_switches_are_accepted(string arguments, string mode)
        {
            var parameters = Parse(arguments);

            Assert.Equal(mode, parameters.BootMode.ToString());
            Assert.True(CommandLineUtilities.ValidateParameters(parameters));
        }

        [Fact]
        public void Single_camera_live_switches_are_accepted()
        {
            var parameters = Parse("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:livehighquality /u:admin /p:secret /r:8554 /a:stream1 /f");

            Assert.True(CommandLineUtilities.ValidateParameters(parameters));
            Assert.True(parameters.Live);
            Assert.False(parameters.Playback);
            Assert.Equal((ushort)8554, parameters.RtspPort);
            Assert.Equal("stream1", parameters.RtspPath);
            Assert.True(parameters.FullScreen);
            Assert.DoesNotContain("secret", parameters.Dump());
        }

        [Fact]
        public void Single_camera_playback_needs_its_start_time()
        {
            var withTime = Parse("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:RecordedHighQuality /t:20200102T030405Z");
            var withoutTime = Parse("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:RecordedHighQuality");

            Assert.True(withTime.Playback);
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), withTime.StartTime.Value);
            Assert.True(CommandLineUtilities.ValidateParameters(withTime));
            Assert.False(CommandLineUtilities.ValidateParameters(withoutTime));
        }

        [Theory]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC")]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:NoSuchEncoder")]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:RecordedThumbnail /t:20200102T030405Z")]
        [InlineData("/m:SingleCamera /i:camera.local /k:SPARK_ATOMIC /e:LiveAuto")]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /e:LiveAuto")]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:LiveAuto /p:secret")]
        [InlineData("/m:SingleCamera /i:127.0.0.1 /k:NoSuchKind /e:LiveAuto")]
        public void Single_camera_call_without_what_it_needs_is_refused(string arguments)
        {
            Assert.False(CommandLineUtilities.ValidateParameters(Parse(arguments)));
        }

        [Fact]
        public void Single_camera_rtsp_port_that_is_not_a_number_is_left_unset()
        {
            var parameters = Parse("/m:SingleCamera /i:127.0.0.1 /k:SPARK_ATOMIC /e:LiveAuto /r:abc");

            Assert.Null(parameters.RtspPort);
            Assert.True(CommandLineUtilities.ValidateParameters(parameters));
        }

        [Fact]
        public void Export_player_switches_are_accepted_with_an_existing_workspace_and_a_rooted_working_folder()
        {
            var workspace = Path.GetTempFileName();
            try
            {
                var parameters = Parse(string.Format("/m:ExportPlayer /w:\"{0}\" /wsq:quad1 /wlu:user /wlp:pwd /wf:\"{1}\"", workspace, Path.GetTempPath()));

                Assert.Equal(workspace, parameters.WorspaceFile);
                Assert.Equal("quad1", parameters.StartupQuadId);
                Assert.True(CommandLineUtilities.ValidateParameters(parameters));
            }
            finally
            {
                File.Delete(workspace);
            }
        }

        [Fact]
        public void Export_player_workspace_that_does_not_exist_is_refused()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

            Assert.False(CommandLineUtilities.ValidateParameters(Parse(string.Format("/m:ExportPlayer /w:\"{0}\"", missing))));
        }

        [Fact]
        public void Export_player_startup_quad_without_workspace_is_refused()
        {
            Assert.False(CommandLineUtilities.ValidateParameters(Parse("/m:ExportPlayer /wsq:quad1")));
        }

        [Fact]
        public void Export_player_relative_working_folder_is_refused()
        {
            Assert.False(CommandLineUtilities.ValidateParameters(Parse("/m:ExportPlayer /wf:player\\work")));
        }

        [Fact]
        public void Help_prints_the_embedded_usage()
        {
            var parameters = Parse("/h");
            Assert.True(parameters.ShowHelp);
            Assert.True(CommandLineUtilities.ValidateParameters(parameters));

            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                CommandLineUtilities.ShowUsage();
            }
            finally
            {
                Console.SetOut(previous);
            }

            Assert.Contains("/bootmode:<mode>", output.ToString());
            Assert.Contains("/workingfolder", output.ToString());
        }
    }
}
