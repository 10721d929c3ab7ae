/*
 * Holds one IMapFolder, assigned once in the constructor and read-only to other classes.
 */
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class MapFolderRemoved
    {
        public MapFolderRemoved(IMapFolder mapfolder)
        {
            MapFolder = mapfolder;
        }
        public IMapFolder MapFolder { get; private set; }
    }
}
