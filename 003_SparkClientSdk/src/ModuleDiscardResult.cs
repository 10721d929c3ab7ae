namespace Spark.Client.Sdk
{
    /// <summary>
    /// Contains the results of an discard operation on a module.
    /// </summary>
    public class ModuleDiscardResult
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleDiscardResult"/> 
        /// class with the specified module, send parameter and results.
        /// </summary>
        /// <param name="module">The module instance</param>
        /// <param name="discardSent">The value that indicates whether the discard command has been actually sent to the module.</param>
        /// <param name="result">The discard operation result.</param>
        internal ModuleDiscardResult(IModule module, bool discardSent, bool result)
        {
            Module = module;
            DiscardSent = discardSent;
            Result = result;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the module's instance.
        /// </summary>
        public IModule Module { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether the discard command has been actually sent to the module.
        /// </summary>
        public bool DiscardSent { get; private set; }

        /// <summary>
        /// Gets the module's discard operation result this object describes.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether at least one the operations described by this object failed.
        /// </summary>
        public bool HasFailures
        {
            get
            {
                return !Result;
            }
        }

        #endregion
    }
}
