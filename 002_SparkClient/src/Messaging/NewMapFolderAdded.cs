/*
 * Holds one IMapFolder, set by the constructor and exposed through a property with a private
 * setter.
 */
namespace Spark.Client.Messaging
{
    using Spark.Client.Sdk;

    public class NewMapFolderAdded
    {

        public NewMapFolderAdded(IMapFolder newMapFolder)
        {
            NewMapFolder = newMapFolder;
        }

        public IMapFolder NewMapFolder { get; private set; }

    }
}
