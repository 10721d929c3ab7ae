// Stand-in for Topics.Radical's string extensions: IsNullOrEmpty.
namespace Topics.Radical
{
    public static class StringExtensions
    {
        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
