/*
 * Converts between enum values and text, preferring a member's DescriptionAttribute over its name.
 * TryParse first accepts anything Enum.TryParse accepts and then falls back to matching a
 * Description text. ToString returns the Description if there is one, otherwise the lower-cased
 * member name. For members without a Description the two directions differ: ToString writes lower
 * case, while the two-argument TryParse matches names case-sensitively.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Reflection;

namespace Spark.Client.Sdk.Extensions
{
    internal static class EnumExtensions
    {
        public static bool TryParse<TEnum>(string value, out TEnum output)
            where TEnum : struct
        {
            return (EnumExtensions.TryParse<TEnum>(value, false, out output));
        }

        public static bool TryParse<TEnum>(this string value, bool ignoreCase, out TEnum output)
            where TEnum : struct
        {
            bool result = false;
            // The output is set up front, so every false return leaves default(TEnum), the enum's
            // zero value.
            output = default(TEnum);

            if (string.IsNullOrWhiteSpace(value))
            {
                return (result);
            }

            Type enumType = (typeof(TEnum));
            // The struct constraint still admits non-enum value types such as int; these are
            // reported as a failed parse rather than an exception.
            if (false == enumType.IsEnum)
            {
                return (result);
            }

            //Try parsing as standard enum name ...
            if (Enum.TryParse<TEnum>(value, ignoreCase, out output))
            {
                // Enum.TryParse also accepts numeric strings, so "3" succeeds here even if no
                // member has that value, before any Description is consulted.
                return (true);
            }

            //Not found, try then via descriptions ...
            StringComparison stringComparisonType = (ignoreCase) ? (StringComparison.InvariantCultureIgnoreCase) :
                                                                   (StringComparison.InvariantCulture);            
            // Scans the public fields for one whose Description equals value under the chosen
            // invariant comparison. If two members share a Description, the one GetFields returns
            // first wins.
            var item = enumType.GetFields()
                               .Select(f => new
                                {
                                    f,
                                    customAttribute = f.GetCustomAttributes(typeof(DescriptionAttribute), false)
                                                       .FirstOrDefault() as DescriptionAttribute
                                })
                               .Where(s => (s.customAttribute != null) &&
                                           (string.Equals(s.customAttribute.Description, value, stringComparisonType)))
                               .FirstOrDefault();

            if (item != null)
            {
                // Enum members are static fields, so the object passed to GetValue is ignored.
                output = (TEnum)item.f.GetValue(item.f);
                result = true;
            }

            return (result);
        }

        public static string ToString<TEnum>(TEnum value)
            where TEnum : struct
        {
            Type enumType = (typeof(TEnum));
            if (false == enumType.IsEnum)
            {
                // Non-enum types throw here, whereas TryParse just returns false for them.
                throw new ArgumentException(string.Format("The provided type {0} is not an Enum type.", typeof(TEnum).ToString()), "value");
            }

            DescriptionAttribute attribute = null;
            // value.ToString() gives the member name. For an undefined or combined value it gives
            // a number or a comma list, GetField finds nothing, and the lower-cased text is
            // returned.
            FieldInfo fieldInfo = enumType.GetField(value.ToString());
            if (fieldInfo != null)
            {
                attribute = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false)
                                     .FirstOrDefault() as DescriptionAttribute;
            }

            if (attribute != null)
            {
                return (attribute.Description);
            }

            //Return default for everything else ...
            return (value.ToString().ToLowerInvariant());
        }
    }
}
