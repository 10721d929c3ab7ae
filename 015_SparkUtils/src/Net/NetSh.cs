/*
 * Registers and removes HTTP URL reservations by launching netsh through the shell with the runas
 * verb, so Windows may show an elevation prompt. The URI's OriginalString goes into the argument
 * templates unchanged.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;

namespace Spark.Utils.Net
{
    public static class NetSh
    {
        public const string CMD = "netsh.exe";
        public const string HTTP_ADD_ARGS = "http add urlacl uri={0} user={1}";
        public const string HTTP_DEL_ARGS = "http delete urlacl uri={0}";

        public static void AddHttpUri(Uri uri, string user)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(CMD, String.Format(HTTP_ADD_ARGS, uri.OriginalString, user))
            {
                Verb = "runas",
                RedirectStandardOutput = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = true
            };
            // The process is disposed at once without waiting. The method therefore returns before
            // netsh finishes, and netsh's result is never checked.
            using (Process process = Process.Start(startInfo)) { }
        }

        public static void AddHttpUriForEveryUser(Uri uri)
        {
            // The SID is translated to an NTAccount, and that account name is passed as the user.
            var sid = new SecurityIdentifier("S-1-1-0");
            string everyone = sid.Translate(typeof(NTAccount)).ToString();

            AddHttpUri(uri, everyone);
        }

        public static void RemoveHttpUri(Uri uri)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(CMD, String.Format(HTTP_DEL_ARGS, uri.OriginalString))
            {
                Verb = "runas",
                RedirectStandardOutput = false,
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                UseShellExecute = true
            };
            // As with adding, the method returns without waiting for netsh or reading its exit
            // code.
            using (Process process = Process.Start(startInfo)) { }

        }


    }
}
