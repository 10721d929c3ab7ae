/*
 * Tells MatchPasswords whether a stored password is plain text or MD5.
 */
namespace Spark.Membership
{
    public enum PasswordFormat
    {
        Clear, MD5Encrypted
    }
}
