namespace Spark.Membership
{
    /// <summary>
    /// Represents a type of login.
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// Common login.
        /// </summary>
        Client,

        /// <summary>
        /// Configure client login.
        /// </summary>
        ConfigClient,

        /// <summary>
        /// Norvaren plugin.
        /// </summary>
        NorvarenPlugin,
        Plugin,
        SingleCamera,
        MultipleCamera,
        LoginOnLiveRepository
    }
}
