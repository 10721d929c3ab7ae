/*
 * A WPF value converter that maps VideoExportFormatsType values to localized display strings and
 * back. Convert accepts either a list of formats, which gives a list of strings, or a single
 * format value, which gives one string. ConvertBack compares a string against the same three
 * localized strings to recover the enum.
 */
namespace Spark.Cameras.Converters
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Data;

    using Spark.Interop.MediaData;
    using Spark.Localization;

    public class VideoExportFormatsTypeConverter : IValueConverter
    {
        #region Methods
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A list gives a List<string> of labels in input order; values other than the three
            // handled cases are skipped and add nothing.
            var vst = value as List<VideoExportFormatsType>;
            if (vst != null)
            {
                // The parameter argument is overwritten and reused as the result, so whatever the
                // binding passed as its converter parameter is discarded on this path.
                parameter = new List<string>();

                foreach (var v in vst)
                {
                    switch (v)
                    {
                        case VideoExportFormatsType.AVI: (parameter as List<string>).Add(Strings.SparkFormat);
                            break;
                        case VideoExportFormatsType.Images: (parameter as List<string>).Add(Strings.StillFrames);
                            break;
                        case VideoExportFormatsType.MP4: (parameter as List<string>).Add(Strings.StandardFormat);
                            break;
                    }
                }
            }
            else
            {
                // For a single enum value outside the three cases, parameter is left unchanged, so
                // the binding's own converter parameter is returned as-is.
                switch ((VideoExportFormatsType)value)
                {
                    case VideoExportFormatsType.AVI:
                        parameter = Strings.SparkFormat;
                        break;
                    case VideoExportFormatsType.Images:
                        parameter = Strings.StillFrames;
                        break;
                    case VideoExportFormatsType.MP4:
                        parameter = Strings.StandardFormat;
                        break;
                }
            }

            return parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var str = value as string;
            if (!string.IsNullOrWhiteSpace(str))
            {
                if (str == Strings.SparkFormat)
                {
                    return VideoExportFormatsType.AVI;
                }
                else if (str == Strings.StillFrames)
                {
                    return VideoExportFormatsType.Images;
                }
                else if (str == Strings.StandardFormat)
                {
                    return VideoExportFormatsType.MP4;
                }
            }

            // Null, empty, whitespace, non-string or unmatched input all fall back to AVI.
            return VideoExportFormatsType.AVI;
        }
        #endregion Methods
    }
}
