using Spark.Client.Sdk;
using Spark.Localization;
using System;
using System.Globalization;

namespace Spark.UserControls.Converters
{
	/// <summary>
	/// This converter returns a localized string that represents the perimeter engine calibration status, based on the value.
	/// The values are "Unknown", "Calibrated2D", "Calibrated3D", "AI" and "AI3D".
	/// </summary>
	public class AnalyticsStreamPerimeterEngineCalibrationStatusToLocalizedStringConverter : System.Windows.Data.IValueConverter
	{
		/// <summary>
		/// Converts the calibration status into its localized string.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			AnalyticsStreamPerimeterEngineCalibrationStatus status = AnalyticsStreamPerimeterEngineCalibrationStatus.Unknown;

			if (value is AnalyticsStreamPerimeterEngineCalibrationStatus)
			{
				status = (AnalyticsStreamPerimeterEngineCalibrationStatus)value;
			}
			else if (value is AnalyticsStreamPerimeterEngineCalibrationStatus?)
			{
				var _value = value as AnalyticsStreamPerimeterEngineCalibrationStatus?;

				if (_value != null && _value.HasValue)
				{
					status = _value.Value;
				}
			}

			switch (status)
			{
				case AnalyticsStreamPerimeterEngineCalibrationStatus.Calibrated2D:
					return Strings.Calibrated2D;
				case AnalyticsStreamPerimeterEngineCalibrationStatus.Calibrated3D:
					return Strings.Calibrated3D;
				case AnalyticsStreamPerimeterEngineCalibrationStatus.AI:
					return Strings.AI;
				case AnalyticsStreamPerimeterEngineCalibrationStatus.AI3D:
					return Strings.AI3D;
				case AnalyticsStreamPerimeterEngineCalibrationStatus.Unknown:
				default:
					return Strings.Unknown;
			}
		}

		/// <summary>
		/// Converts back the string into AnalyticsStreamPerimeterEngineCalibrationStatus.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var val = value as string;

			if(val != null)
			{
				if (val == Strings.Calibrated2D)
					return AnalyticsStreamPerimeterEngineCalibrationStatus.Calibrated2D;
				else if (val == Strings.Calibrated3D)
					return AnalyticsStreamPerimeterEngineCalibrationStatus.Calibrated3D;
				else if (val == Strings.AI)
					return AnalyticsStreamPerimeterEngineCalibrationStatus.AI;
				else if (val == Strings.AI3D)
					return AnalyticsStreamPerimeterEngineCalibrationStatus.AI3D;
			}

			return AnalyticsStreamPerimeterEngineCalibrationStatus.Unknown;
		}
	}
}
