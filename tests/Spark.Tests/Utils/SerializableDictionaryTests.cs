using Spark.Utils.Collections;
using Xunit;

namespace Spark.Tests.Utils
{
    public class SerializableDictionaryTests
    {
        [Fact]
        public void Serialized_dictionary_reads_back_equal_with_the_same_hash_code()
        {
            var original = new SerializableDictionary<int, string> { { 1, "one" }, { 2, null } };

            var copy = new SerializableDictionary<int, string>();
            copy.Deserialize(original.Serialize());

            Assert.Equal("one", copy[1]);
            Assert.Null(copy[2]);
            Assert.True(copy.Equals(original));
            Assert.Equal(original.GetHashCode(), copy.GetHashCode());
        }
    }
}
