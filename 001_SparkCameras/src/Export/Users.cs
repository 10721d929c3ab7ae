using System;

namespace Spark.Cameras.Export
{
    /// <summary>
    /// Built-in users that an export writes into its export data.
    /// </summary>
    public static class Users
    {
        /// <summary>
        /// The account the export player logs in with; its name and password are stored encrypted in the player's configuration.
        /// The password is made once per run, so each export carries its own.
        /// </summary>
        public static class ExportPlayerUser
        {
            public static readonly string UserName = "ExportPlayer";

            public static readonly string Password = Guid.NewGuid().ToString("N");
        }
    }

    /// <summary>
    /// Built-in users groups that an export writes into its export data.
    /// </summary>
    public static class Groups
    {
        public static class ExportPlayer
        {
            public static readonly string Name = "ExportPlayer";
        }
    }
}
