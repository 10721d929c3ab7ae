/*
 * Factory contract that hands out ICommonSettings instances, so callers get settings without
 * naming a concrete type.
 */
namespace Spark.DAL
{
    public interface ICommonSettingsFactory
    {
        /// <summary>
        /// Creates <see cref="ICommonSettings"/> instance.
        /// </summary>
        /// <returns>The <see cref="ICommonSettings"/> instance.</returns>
        ICommonSettings Create();
    }
}
