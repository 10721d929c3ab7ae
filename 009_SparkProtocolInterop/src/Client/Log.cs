/*
 * Exposes the native library's log threshold as a static property, and a static OnLog event that
 * managed subscribers receive messages through.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Client
{
    public class Log
    {
        public enum Levels : int
        {
            Trace = 0,
            Debug = 100,
            Info = 200,
            Warning = 300,
            Error = 400,
            Fatal = 500
        }


        private static OnLogCallback s_Onlog_callback = null;
        private static GCHandle s_Onlog_callback_handle = new GCHandle();

        public delegate void OnLogHandler(int level, String str);
        public static event OnLogHandler OnLog;
        protected static void raise_OnLog(int level, String str)
        {
            // Copying to a local first keeps an unsubscribe on another thread from nulling the
            // handler between check and call.
            OnLogHandler handler = OnLog;
            if (handler != null) handler(level, str);
        }

        /// <summary>
        /// Not cached: every get or set calls into the native library.
        /// </summary>
        public static int Level
        {
            get { return cppWrapper.Protocol.Log_GetLevel(); }
            set { cppWrapper.Protocol.Log_SetLevel(value); }
        }


    }
}
