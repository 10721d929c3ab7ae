namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that maps an available module from configuration file.    
    /// </summary>
    public sealed class AvailableModule
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AvailableModule()
        {
            Name = string.Empty;
            Filename = string.Empty;
            Filepath = string.Empty;
        }

        /// <summary>
        /// Get or set a name of an available module.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Get or set a filename of an available module.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Get or set a directory where is an available module (filename).
        /// </summary>
        public string Filepath { get; set; }
    }
}
