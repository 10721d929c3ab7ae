using Spark.Client.Sdk;
using Spark.Localization;
using System;
using System.Globalization;

namespace Spark.UserControls.Converters
{
	/// <summary>
	/// This converter returns a localized string that represents the eva perimeter state, based on the input AnalyticsStreamPerimeterStatus enum value.
	/// The possible string values are "Analytics stopped", "Perimeter not assigned", "Analytics server critical", "Starting analytics",
	/// "Analytics running", "Learning data or Scene unknown".
	/// </summary>
	public class AnalyticsStreamPerimeterStatusToLocalizedStringConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Converts the perimeter status into its localized string.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			AnalyticsStreamPerimeterStatus status = AnalyticsStreamPerimeterStatus.Unknown;

			if (value is AnalyticsStreamPerimeterStatus)
			{
				status = (AnalyticsStreamPerimeterStatus)value;
			}
			else if (value is AnalyticsStreamPerimeterStatus?)
			{
				var _value = value as AnalyticsStreamPerimeterStatus?;

				if (_value != null && _value.HasValue)
				{
					status = _value.Value;
				}
			}

			switch (status)
			{
				case AnalyticsStreamPerimeterStatus.Stopped:
					return Strings.StoppedStatus;
				case AnalyticsStreamPerimeterStatus.NotAvailable:
					return Strings.NotAvailable;
				case AnalyticsStreamPerimeterStatus.Critical:
					return Strings.AnalyticsCriticalStatus;
				case AnalyticsStreamPerimeterStatus.Starting:
					return Strings.StartingStatus;
				case AnalyticsStreamPerimeterStatus.Running:
					return Strings.AnalyticsRunningStatus;
				case AnalyticsStreamPerimeterStatus.Learning:
					return Strings.AnalyticsLearningStatus;
				case AnalyticsStreamPerimeterStatus.Unknown:
				default:
					return Strings.Unknown;
			}
		}

		/// <summary>
		/// This method is not used to convert back
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
