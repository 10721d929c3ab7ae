using System;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using Spark.DAL.Types;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class TileParametersTests
    {
        public class TileParameters : ICanBeResolvedByInitializeParametersResolver
        {
        }

        [Fact]
        public void Tile_parameters_are_resolved_from_the_container_and_other_types_refused()
        {
            using (var container = new WindsorContainer())
            {
                container.Register(Component.For<TileParameters>().LifestyleTransient());
                IInitializeParametersResolver resolver = new InitializeParametersResolver(container);

                var parameters = resolver.GetInitializeParameters<TileParameters>();

                Assert.NotNull(parameters);
                Assert.NotSame(parameters, resolver.GetInitializeParameters(typeof(TileParameters)));
                Assert.Throws<ArgumentException>(() => resolver.GetInitializeParameters(typeof(string)));
                Assert.Throws<ArgumentException>(() => resolver.Release("not parameters"));
                resolver.Release(parameters);
            }
        }

        [Fact]
        public void Alarm_quad_and_tile_modes_map_to_the_quad_mode()
        {
            Assert.Equal(QuadMode.Live, AlarmQuadMode.Live.ToQuadMode());
            Assert.Equal(QuadMode.Playback, AlarmQuadMode.Playback.ToQuadMode());
            Assert.Equal(QuadMode.LiveAndPlayback, AlarmQuadMode.LiveAndPlayback.ToQuadMode());
            Assert.Equal(QuadMode.Live, TileMode.Live.ToQuadMode());
            Assert.Equal(QuadMode.Playback, TileMode.Cameras.ToQuadMode());
        }
    }
}
