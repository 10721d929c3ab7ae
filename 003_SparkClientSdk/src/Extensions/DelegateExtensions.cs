/*
 * Raises an event only when it has subscribers.
 */
using System;

namespace Spark.Client.Sdk.Extensions
{
    internal static class DelegateExtensions
    {
        public static void SafeInvoke<TEventArgs>(this Delegate handler, object sender, TEventArgs e)
        {
            if (handler != null)
                handler.DynamicInvoke(sender, e);
        }
    }
}
