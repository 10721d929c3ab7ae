/*
 * Messages about UI state: which setup or docked content became active, which tool was hidden or
 * activated, main window minimize and restore, and selection changes in the quad and camera lists.
 * Docking messages name content by a string id, while list selections carry Guids; every payload
 * is fixed at construction.
 */
namespace Spark.Utils.Messaging.UI
{
    public class ActiveSetupContentChanged
    {
        public ActiveSetupContentChanged(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    /// <summary>
    /// Minimize and restore carry no data; the message type alone is the signal.
    /// </summary>
    public class MainWindowMinimized
    {
        public MainWindowMinimized()
        {
        }
    }

    public class MainWindowRestored
    {
        public MainWindowRestored()
        {
        }
    }

    public class ActiveContentChanged
    {
        public ActiveContentChanged(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class ToolHidden
    {
        public ToolHidden(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class ToolActivated
    {
        public ToolActivated(string contentId)
        {
            ContentId = contentId;
        }

        public string ContentId { get; private set; }
    }

    public class QuadListSelectedItemChanged
    {
        public QuadListSelectedItemChanged(System.Guid quadId)
        {
            QuadId = quadId;
        }

        public System.Guid QuadId { get; private set; }
    }

    public class CameraListSelectedItemChanged
    {
        public CameraListSelectedItemChanged(System.Guid deviceId)
        {
            DeviceId = deviceId;
        }

        public System.Guid DeviceId { get; private set; }
    }
}
