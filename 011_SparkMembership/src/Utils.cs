/*
 * Hashes strings to lowercase hexadecimal MD5 and checks a typed password against a stored one
 * according to PasswordFormat.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Spark.Membership
{
    public class Utils
    {
        /// <summary>
        /// Encodes the input as UTF-8, hashes it, and returns the 16-byte digest as a 32-character
        /// string.
        /// </summary>
        public static string CreateMD5Hash(string input)
        {
            // Use input string to calculate MD5 hash
            byte[] hash;
            using (MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
                hash = md5.ComputeHash(inputBytes);
            }

            // Convert the byte array to hexadecimal string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // Format x2 writes each byte as two lowercase hex digits, so 10 becomes 0a and 255
                // becomes ff.
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }
        

        public static bool MatchPasswords(string TypedPassword, string PasswordToMatch, PasswordFormat PasswordFormat)
        {
            switch (PasswordFormat)
            {
                case PasswordFormat.Clear:
                    // The Clear comparison is ordinal and case-sensitive. A null typed password
                    // throws, while a null stored one simply fails the match.
                    if (!TypedPassword.Equals(PasswordToMatch))
                    {
                        return false;
                    }
                    break;
                case PasswordFormat.MD5Encrypted:
                    throw new NotImplementedException();
                default:
                    throw new Exception("Unknown PasswordFormat: " + PasswordFormat.ToString());

            }
            return true;
        }
    }
}
