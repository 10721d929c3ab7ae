/*
 * Turns a general StatusEventArgs into one of the typed variants, keeping only its Status. The two
 * value arguments are filled with neutral defaults: false, 0, default(TEnum) or Guid.Empty, and
 * StringStatusEventArgs takes the status alone. The typed result therefore carries no values from
 * the source.
 */
using System;

namespace Spark.Client.Sdk.Extensions
{
    internal static class StatusEventArgsExtensions
    {
        public static BooleanStatusEventArgs ToBooleanStatusEventArgs(this StatusEventArgs args)
        {
            return (new BooleanStatusEventArgs(args.Status, false, false));
        }

        public static SignedStatusEventArgs ToSignedStatusEventArgs(this StatusEventArgs args)
        {
            return (new SignedStatusEventArgs(args.Status, 0, 0));
        }

        public static UnsignedStatusEventArgs ToUnsignedStatusEventArgs(this StatusEventArgs args)
        {
            return (new UnsignedStatusEventArgs(args.Status, 0, 0));
        }

        public static StringStatusEventArgs ToStringStatusEventArgs(this StatusEventArgs args)
        {
            return (new StringStatusEventArgs(args.Status));
        }

        public static EnumStatusEventArgs<TEnum> ToEnumStatusEventArgs<TEnum>(this StatusEventArgs args)
            where TEnum : struct
        {
            // default(TEnum) is the enum's zero value, whether or not a member is defined for it.
            return (new EnumStatusEventArgs<TEnum>(args.Status, default(TEnum), default(TEnum)));
        }

        public static GuidStatusEventArgs ToGuidStatusEventArgs(this StatusEventArgs args)
        {
            return (new GuidStatusEventArgs(args.Status, Guid.Empty, Guid.Empty));
        }
    }
}
