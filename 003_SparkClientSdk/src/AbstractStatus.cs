/*
 * Stores a status's current and previous values as text and reads either one back as a string, an
 * On/Off switch, a signed or unsigned 64-bit number, an enum member or a Guid. Each public getter
 * passes its field to a static To… helper. The helper returns the caller's default when the text
 * is null, empty or whitespace, and otherwise tries its own conversion. Subclasses supply identity
 * members such as Type, Name and Path, and must assign value and oldValue themselves, since
 * nothing here writes them after construction. Equality and hashing combine those identity members
 * with the current value, and two path helpers split a slash-separated path for Category and
 * Subcategory.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;
using Spark.Utils;

namespace Spark.Client.Sdk
{
    internal abstract class AbstractStatus : IStatus
    {
        /// <summary>
        /// Only this text, compared without regard to case, reads as true. FalseValue is not
        /// consulted by the conversion helpers, so any other non-blank text reads as false.
        /// </summary>
        protected const string TrueValue = "On";
        protected const string FalseValue = "Off";

        /// <summary>
        /// the previous value
        /// </summary>        
        protected string oldValue;
        /// <summary>
        /// the current value
        /// </summary>        
        protected string value;

        #region IStatus implementation

        public abstract StatusType Type { get; }
        public abstract StatusLevel Level { get; }
        public abstract Guid ModuleUid { get; }
        public abstract Guid OwnerUid { get; }
        public abstract Guid UniqueTypeUid { get; }
        public abstract string Name { get; }
        public abstract string Path { get; }
        public abstract string Description { get; }
        public abstract DateTime TimestampUtc { get; }
        
        /// <summary>
        /// gets the status category (Alarms, Frames, etc)
        /// </summary>
        public string Category { get; protected set; }
        /// <summary>
        /// gets the status subcategory (PCM, VCMTM, CCSDS, etc)
        /// </summary>
        public string Subcategory { get; protected set; }

        protected AbstractStatus()
        {
            // Both fields start as empty rather than null, so every getter returns its default
            // until a subclass stores real text.
            oldValue = value = string.Empty;
        }

        #region Accessors

        /// <summary>
        /// gets the current status value
        /// </summary>
        /// <param name="defaultValue">optional default value</param>
        public string GetStringValue(string defaultValue = "")
        {
            // Whitespace-only text counts as absent, so a value of three spaces returns
            // defaultValue rather than the spaces.
            if(!string.IsNullOrWhiteSpace(value))
                return value;
            return defaultValue;
        }

        public bool GetBooleanValue(bool defaultValue = false)
        {
            return ToBoolean(value, defaultValue);
        }

        /// <summary>
        /// Converts the status value to an 64 bit signed integer.
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public long GetSignedValue(long defaultValue = 0)
        {
            return ToSigned(value, defaultValue);
        }

        public ulong GetUnsignedValue(ulong defaultValue = 0)
        {
            return ToUnsigned(value, defaultValue);
        }

        /// <summary>
        /// The struct constraint only narrows TEnum. Parsing goes through ToEnum, which asks for a
        /// case-insensitive match.
        /// </summary>
        public TEnum GetEnumValue<TEnum>(TEnum defaultValue) where TEnum : struct
        {
            return ToEnum(value, defaultValue);
        }

        /// <summary>
        /// Converts the status value to an Guid. This enables the status
        /// object to store all the data types without explicitly adding
        /// code that can deal with Guids.
        /// </summary>
        /// <param name="defaultValue">the value to use for return in case
        /// the conversion fails</param>
        /// <returns>the current status value or default value</returns>
        public Guid GetGuidValue(Guid defaultValue)
        {
            return ToGuid(value, defaultValue);
        }

        /// <summary>
        /// gets the previous status value
        /// </summary>
        /// <param name="defaultValue">optional default value</param>
        public string GetStringOldValue(string defaultValue = "")
        {
            if(!string.IsNullOrWhiteSpace(oldValue))
                return oldValue;
            return defaultValue;
        }

        public bool GetBooleanOldValue(bool defaultValue = false)
        {
            return ToBoolean(oldValue, defaultValue);
        }

        /// <summary>
        /// Converts the previous status value to an 64 bit signed integer.
        /// </summary>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public long GetSignedOldValue(long defaultValue = 0)
        {
            return ToSigned(oldValue, defaultValue);
        }

        public ulong GetUnsignedOldValue(ulong defaultValue = 0)
        {
            return ToUnsigned(oldValue, defaultValue);
        }

        public TEnum GetEnumOldValue<TEnum>(TEnum defaultValue) where TEnum : struct
        {
            return ToEnum(oldValue, defaultValue);
        }

        /// <summary>
        /// Converts the previous status value to an Guid. This enables the status
        /// object to store all the data types without explicitly adding
        /// code that can deal with Guids.
        /// </summary>
        /// <param name="defaultValue">the value to use for return in case
        /// the conversion fails</param>
        /// <returns>the previous status value or default value</returns>
        public Guid GetGuidOldValue(Guid defaultValue)
        {
            return ToGuid(oldValue, defaultValue);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Gets a value indicating whether the name of the status equals to the property name
        /// </summary>
        /// <param name="property">the property name of the status to check against this status name</param>
        /// <returns>true if the property name equals the status name, false otherwise</returns>
        internal bool IsNamed(Expression<Func<string>> property)
        {
            // Relies on GetMemberName to turn the expression into a name. The match against Name
            // is the ordinal, case-sensitive string == operator.
            return property.GetMemberName() == Name;
        }

        internal static bool ToBoolean(string value, bool defaultValue = false)
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            // Blank text yields defaultValue, but non-blank text never does: "on" or "ON" give
            // true, while "Off", "1" or "yes" all give false.
            return value.Equals(TrueValue, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Converts the value to an 64 bit signed integer.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        internal static long ToSigned(string value, long defaultValue = 0)
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            long result;
            // TryParse uses the current culture and integer style, so "42" and " -7 " parse.
            // "4.2", "0x10" or a number beyond long's range fail and yield defaultValue instead of
            // throwing.
            if(long.TryParse(value, out result))
                return result;            
            return defaultValue;
        }

        internal static ulong ToUnsigned(string value, ulong defaultValue = 0)
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            ulong result;
            // Negative text such as "-5" fails to parse here and returns defaultValue, as does
            // anything above ulong.MaxValue.
            if(ulong.TryParse(value, out result))
                return result;
            return defaultValue;
        }

        internal static TEnum ToEnum<TEnum>(string value, TEnum defaultValue) where TEnum : struct
        {
            if (string.IsNullOrWhiteSpace(value))
                return defaultValue;
            TEnum result;
            // The true argument requests a case-insensitive match, and any failed parse falls back
            // to defaultValue.
            if(EnumExtensions.TryParse(value, true, out result))
                return result;
            return defaultValue;
        }

        /// <summary>
        /// Converts the status value to an Guid. This enables the status
        /// object to store all the data types without explicitly adding
        /// code that can deal with Guids.
        /// </summary>
        /// <param name="value">the text to try to parse as a guid</param>
        /// <param name="defaultValue">the value to use for return in case
        /// the conversion fails</param>
        /// <returns>the current status value or default value</returns>
        internal static Guid ToGuid(string value, Guid defaultValue)
        {
            if(string.IsNullOrWhiteSpace(value))
                return defaultValue;
            Guid result;
            // Text that is not a Guid yields defaultValue, as in the number and enum helpers.
            if(Guid.TryParse(value, out result))
                return result;
            return defaultValue;
        }

        #endregion

        public virtual bool Equals(IStatus other)
        {
            // A null other is never equal, which also covers a non-IStatus object passed in
            // through Equals(object).
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // TimestampUtc, Category, Subcategory and the previous value take no part, so two
            // reports of the same status at different times compare equal. The current value is
            // read through GetStringValue, so blank text becomes empty, and it is compared
            // ignoring case. All other strings use ordinal equality.
            return Type == other.Type &&
                ModuleUid == other.ModuleUid &&
                OwnerUid == other.OwnerUid &&
                Level == other.Level &&
                UniqueTypeUid == other.UniqueTypeUid &&
                Name == other.Name &&
                Path == other.Path &&
                Description == other.Description &&
                string.Equals(GetStringValue(), other.GetStringValue(), StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IStatus);
        }

        public override int GetHashCode()
        {
            // Hashes the same members that Equals compares. The current value is taken through
            // GetStringValue, so null, empty and whitespace values all contribute an empty string.
            return HashCodeHelper.GetHashCode(
                Type, ModuleUid, OwnerUid, Level, UniqueTypeUid, Name, Description, Path,
                StringComparer.InvariantCultureIgnoreCase.GetHashCode(GetStringValue()));
        }

        public override string ToString()
        {
            // Prints the raw fields rather than the getters, so a whitespace value shows as it is
            // instead of being replaced by a default.
            return string.Format("Name: {0} - Value: {1} - OldValue: {2} - Type: {3} - Level: {4} - Path: {5} - ModuleUid: {6} - OwnerUid: {7} - UniqueTypeUid: {8} - Description: {9}",
                Name, value, oldValue, Type, Level, Path, ModuleUid, OwnerUid, UniqueTypeUid, Description);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// parses the status category from its path
        /// </summary>
        /// <param name="path">a complete status path</param>
        /// <returns>the status category</returns>
        protected static string ParseCategory(string path)
        {
            if(string.IsNullOrWhiteSpace(path))
                return string.Empty;
            // Takes the text before the first slash: "Alarms/X/PCM" gives "Alarms", a path with no
            // slash gives empty, and "/Alarms" gives empty because the slash is at index 0.
            int index = path.IndexOf('/');
            return index < 0 ? string.Empty : path.Substring(0, index);
        }

        /// <summary>
        /// parses the status subcategory from its path
        /// </summary>
        /// <param name="path">a complete status path</param>
        /// <returns>the status subcategory</returns>
        protected static string ParseSubcategory(string path)
        {
            if(string.IsNullOrWhiteSpace(path))
                return string.Empty;
            string[] items = path.Split('/');
            // Takes the third slash-separated segment, not the second: "Alarms/X/PCM/Sync" gives
            // "PCM", while "Alarms/PCM" has only two segments and gives empty.
            return items.Length > 2 ? items[2] : string.Empty;
        }

        #endregion
    }
}
