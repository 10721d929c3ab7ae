namespace Spark.Client.Sdk
{
    /// <summary>
    /// Class that represents the result of an edition resource result.
    /// </summary>
    public class CommitResult
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationType">Type of the operation.</param>
        /// <param name="operationResult">Result of the operation.</param>
        /// <param name="resource">Resource affected by the operation.</param>
        /// <param name="change">Description of the change.</param>
        /// <param name="details">Some details about the result of the operation.</param>
        internal CommitResult(OperationType operationType, OperationResult operationResult, IResource resource, string change, string details)        
        {
            this.OperationType = operationType;
            this.OperationResult = operationResult;
            this.Resource = resource;
            this.ChangeDescription = change;
            this.Details = details;
        }

        /// <summary>
        /// Get type of the operation.
        /// </summary>
        public OperationType OperationType { get; private set; }

        /// <summary>
        /// Get or set the result of the operation.
        /// </summary>
        public OperationResult OperationResult { get; set; }

        /// <summary>
        /// Get the resource affected by the operation.
        /// </summary>
        public IResource Resource { get; private set; }

        /// <summary>
        /// Get the description of the change.
        /// </summary>
        public string ChangeDescription { get; private set; }

        /// <summary>
        /// Get some details about the result of the operation.
        /// </summary>
        public string Details { get; private set; }

        /// <summary>
        /// Get a value that indicates whether the edition action was succeeded or not.
        /// </summary>
        public bool IsOperationSucceeded
        {
            get
            {
                return this.OperationResult == OperationResult.Success || this.OperationResult == OperationResult.Rearranged;
            }
        }

        /// <summary>
        /// Get a value that indicates whether the edition action was failed or not.
        /// </summary>
        public bool IsOperationFailed
        {
            get
            {
                return !IsOperationSucceeded;
            }
        }

        /// <summary>
        /// Gets the resource descrption.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("Resource: {0} - OperationType: {1} - Result: {2} - ChangeDescription: {3} - Details: {4}", this.Resource.DisplayName, this.OperationType, this.OperationResult, ChangeDescription, Details);
        }
    }
}
