/*
 * Holds one IFolder, assigned in the constructor and read-only to other classes.
 */
using Spark.Client.Sdk;


namespace Spark.Client.Messaging
{
    public class NewFolderAdded
    {
        public NewFolderAdded(IFolder newFolder)
        {
            NewFolder = newFolder;
        }
        public IFolder NewFolder { get; private set; }

    }
}
