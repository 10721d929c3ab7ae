using System.Collections.Generic;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class MapPointDesignerItemViewModelTests
    {
        [Fact]
        public void Locking_a_visible_point_tells_the_view_that_it_is_hidden()
        {
            var point = new MapPointDesignerItemViewModel(new MessageBroker(null), new InlineDispatcher(), null, null);
            var changed = new List<string>();
            point.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            point.IsPointLocked = true;

            Assert.False(point.IsVisible);
            Assert.Contains("IsVisible", changed);
        }
    }
}
