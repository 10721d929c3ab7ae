/*
 * Fixed Guid content ids for docked panes, split into a document group and a tool group, with
 * lookup methods that report whether an id belongs to a group. Each Guid overload converts its
 * argument to a string and delegates to the string overload, which compares against the ToString
 * form of each stored Guid, so every membership test is an exact string match.
 */
using System;
using Topics.Radical;
using Spark.Localization;

namespace Spark.Client.Presentation.Docking
{    
    public static class DocsPanesContentIds
    {
        public static Guid AlarmsQuadView = new Guid("b56fa605-1803-46bd-aa23-56ea47100177");

        public static bool ContainsId(Guid contentId)
        {
            return ContainsId(contentId.ToString());
        }

        public static bool ContainsId(string contentId)
        {
            // Guid.ToString gives lowercase hex with hyphens, so an uppercase string such as
            // "B56FA605-1803-..." returns false here, while the Guid overload would match.
            return contentId == AlarmsQuadView.ToString();
        }
    }

    public static class ToolPanesContentIds
    {
        public static Guid MapList = new Guid("787aaec9-4943-4cfe-809f-620f870f57f7");
        public static Guid QuadList = new Guid("1f0c9b76-ad95-49c3-8ca4-975f46920081");
        public static Guid Log = new Guid("33635cf9-cd5a-485a-8da2-ec7c79d86c00");
        public static Guid ExportSummary = new Guid("C018C219-8C12-4399-99DF-8E66780B74F8");
        public static Guid RecordingSummary = new Guid("11D0D317-CE1C-45CB-AE40-E2B2D0C955E1");
        public static Guid SetupQuadList = new Guid("b1f40c12-1fa3-4273-bc2a-8932c70a6740");
        public static Guid DeviceList = new Guid("e66a1d6a-37b0-424c-add0-2a1c1577209f");
        public static Guid PtzControllerTool = new Guid("3647e988-c2f3-45e2-be17-254dcd222043"); 
        public static Guid NotificationCenter = new Guid("bfa58d97-35dc-4b6e-892b-dad0226277fb");
        
        public static bool ContainsId(Guid contentId)
        {
            return ContainsId(contentId.ToString());
        }

        public static bool ContainsId(string contentId)
        {          
            // Checks seven ids; PtzControllerTool and NotificationCenter are not among them, so
            // their ids return false.
            if (contentId == MapList.ToString() ||
                contentId == QuadList.ToString() ||
                contentId == Log.ToString() ||
                contentId == ExportSummary.ToString() ||
                contentId == RecordingSummary.ToString() ||
                contentId == DeviceList.ToString() ||
                contentId == SetupQuadList.ToString())
            {
                return true;
            }            

            return false;
        }

        public static bool ContainsSetupId(Guid contentId)
        {
            return ContainsSetupId(contentId.ToString());
        }

        public static bool ContainsSetupId(string contentId)
        {
            // Only the two setup tool panes count here, a subset of the ids accepted by
            // ContainsId.
            if (contentId == DeviceList.ToString() ||
                contentId == SetupQuadList.ToString())
            {
                return true;
            }

            return false;
        }
    }
}
