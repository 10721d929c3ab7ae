/*
 * Status levels, the kinds of value a status can carry, and event delegates for signed, unsigned,
 * string and generic status notices. None is the first StatusType member, so a default StatusType
 * equals None.
 */
using System;

namespace Spark.Client.Sdk
{
    public enum StatusLevel
    {
        Basic,
        Advanced,
    }

    public enum StatusType
    {
        None,
        Deleted,
        Undefined,
        Signed,
        Unsigned,
        String,
        Boolean,
        Uid,
    }

    public delegate void SignedStatusEventHandler(object sender, SignedStatusEventArgs e);
    public delegate void UnsignedStatusEventHandler(object sender, UnsignedStatusEventArgs e);
    public delegate void StringStatusEventHandler(object sender, StringStatusEventArgs e);
    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
}
