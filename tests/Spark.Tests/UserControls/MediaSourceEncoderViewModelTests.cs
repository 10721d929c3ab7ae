using System;
using System.Collections.Generic;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class MediaSourceEncoderViewModelTests
    {
        private static MediaSourceEncoderViewModel Encoder(string name)
        {
            var uid = Guid.NewGuid();
            var encoder = new RecordedMediaSourceEncoderViewModel(null, new InlineDispatcher(), null, null);
            encoder.Initialize(Fakes.Fake<IRecordedStream>(new Dictionary<string, Func<object[], object>>
            {
                { "get_Uid", a => uid },
                { "get_Name", a => name }
            }));
            return encoder;
        }

        [Fact]
        public void The_encoders_of_two_streams_differ_and_each_is_found_in_the_encoders_list()
        {
            var main = Encoder("Main");
            var low = Encoder("Low");
            var encoders = new List<MediaSourceEncoderViewModel> { main, low };

            Assert.False(main.Equals(low));
            Assert.Equal(1, encoders.IndexOf(low));
        }
    }
}
