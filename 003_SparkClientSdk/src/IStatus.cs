/*
 * Describes a status value with its level, type, owner, module, path and a UTC timestamp. It has
 * typed getters for both the current value and the previous value.
 */
using System;


namespace Spark.Client.Sdk
{
    public interface IStatus : IEquatable<IStatus>
    {
        StatusLevel    Level { get; }
        StatusType     Type { get; }
        Guid           ModuleUid { get; }
        Guid           OwnerUid { get; }
        Guid           UniqueTypeUid { get ; }
        String         Name { get; }
        String         Path { get; }
        String         Description { get; }
        DateTime       TimestampUtc { get; }
        String         Category { get; }
        String         Subcategory { get; }

        /// <summary>
        /// Each getter takes a fallback that is returned when the value cannot be read as that
        /// type; the string, bool and numeric forms have default fallbacks.
        /// </summary>
        String GetStringValue(String defaultValue = "");
        bool   GetBooleanValue(bool defaultValue = false);
        Int64  GetSignedValue(Int64 defaultValue = 0);
        UInt64 GetUnsignedValue(UInt64 defaultValue = 0);
        /// <summary>
        /// TEnum must be a value type, and the caller has to pass an explicit fallback, as with the
        /// Guid getters.
        /// </summary>
        TEnum  GetEnumValue<TEnum>(TEnum defaultValue) where TEnum : struct;
        Guid   GetGuidValue(Guid defaultValue);

        /// <summary>
        /// The Old getters mirror the current-value getters one to one, so a handler can compare
        /// the previous value with the current one.
        /// </summary>
        String GetStringOldValue(String defaultValue = "");
        bool   GetBooleanOldValue(bool defaultValue = false);
        Int64  GetSignedOldValue(Int64 defaultValue = 0);
        UInt64 GetUnsignedOldValue(UInt64 defaultValue = 0);
        TEnum  GetEnumOldValue<TEnum>(TEnum defaultValue) where TEnum : struct;
        Guid   GetGuidOldValue(Guid defaultValue);
    }
}
