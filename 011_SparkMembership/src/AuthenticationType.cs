/*
 * Declares five authentication kinds with default values zero through four.
 */
namespace Spark.Membership
{
    public enum AuthenticationType
    {
        WindowsCurrentUser,
        Windows,
        Integrated,
        AuthenticationProgrammatic,
        AuthenticationWindows
    }
}
