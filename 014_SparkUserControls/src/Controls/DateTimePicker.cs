using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Controls
{
    /// <summary>
    /// Picks a date (calendar) and a time of day (hh:mm:ss); Value, bound two-way, is the two together.
    /// </summary>
    public class DateTimePicker : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(DateTime?), typeof(DateTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DateTimePicker)d).ShowValue()));

        private const string TimeFormat = @"hh\:mm\:ss";

        private readonly DatePicker datePart;
        private readonly TextBox timePart;
        private bool showing;

        public DateTimePicker()
        {
            datePart = new DatePicker();
            datePart.SelectedDateChanged += (s, e) => TakeValue();

            timePart = new TextBox { MinWidth = 60, VerticalContentAlignment = VerticalAlignment.Center };
            timePart.LostFocus += (s, e) => TakeValue();

            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(datePart);
            panel.Children.Add(timePart);
            Content = panel;

            ShowValue();
        }

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private void ShowValue()
        {
            showing = true;
            datePart.SelectedDate = Value.HasValue ? Value.Value.Date : (DateTime?)null;
            timePart.Text = Value.HasValue ? Value.Value.TimeOfDay.ToString(TimeFormat, CultureInfo.InvariantCulture) : string.Empty;
            showing = false;
        }

        private void TakeValue()
        {
            if (showing)
            {
                return;
            }

            // A date picked with no time yet is taken at midnight.
            TimeSpan time = TimeSpan.Zero;
            if (datePart.SelectedDate.HasValue
                && (string.IsNullOrWhiteSpace(timePart.Text) || TimeSpan.TryParse(timePart.Text, CultureInfo.InvariantCulture, out time))
                && time >= TimeSpan.Zero && time < TimeSpan.FromDays(1))
            {
                Value = datePart.SelectedDate.Value.Date + time;
            }

            // A time that does not read goes back to the value held.
            ShowValue();
        }
    }
}
