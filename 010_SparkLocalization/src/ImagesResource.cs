/*
 * Exposes Images through a public constructor, since Images' own is internal.
 */
namespace Spark.Localization
{
    public class ImagesResource : Images
    {
        public ImagesResource() : base()
        { 
        }
    }
}
