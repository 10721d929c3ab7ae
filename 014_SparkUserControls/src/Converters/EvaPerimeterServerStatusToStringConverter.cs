using Spark.Client.Sdk;
using Spark.Localization;
using System;
using System.Globalization;

namespace Spark.UserControls.Converters
{
    /// <summary>
    /// This converter returns a localized string that represents the eva perimeter server state, based on the value.
    /// The values are "Available", "Lost", and "Unreachable".
    /// </summary>
    public class EvaPerimeterServerStatusToStringConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
		/// Converts the server status into its localized string.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var _status = (EvaPerimeterServerStatus)Enum.Parse(typeof(EvaPerimeterServerStatus), value.ToString());
                switch (_status)
                {
                    case EvaPerimeterServerStatus.Available:
                        return Strings.Available;

                    case EvaPerimeterServerStatus.Lost:
                        return Strings.Lost;

                    case EvaPerimeterServerStatus.Unreachable:
                        return Strings.Unreachable;
                }
            }

            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string evaServerStatus = value as string;

            if (evaServerStatus != null)
            {
                if (evaServerStatus.Equals(Strings.Available))
                    return EvaPerimeterServerStatus.Available;

                else if (evaServerStatus.Equals(Strings.Lost))
                    return EvaPerimeterServerStatus.Lost;

                else if (evaServerStatus.Equals(Strings.Unreachable))
                    return EvaPerimeterServerStatus.Unreachable;
            }

            return EvaPerimeterServerStatus.Unreachable;
        }
    }
}
