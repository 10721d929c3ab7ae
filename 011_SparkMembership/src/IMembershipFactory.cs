namespace Spark.Membership
{
    /// <summary>
    /// Encapsulates membership implementor creation.
    /// </summary>
    public interface IMembershipFactory
    {
        /// <summary>
        /// Creates membership instance.
        /// </summary>
        /// <returns>Implementor of <see cref="IMembership"/> type.</returns>
        IMembership Create();
    }
}
