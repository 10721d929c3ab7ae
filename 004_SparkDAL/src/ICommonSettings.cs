/*
 * Contract for application-wide settings: a settings file name, saved login parameter sets, a
 * control keyboard id, rendering and presenter latency options, hotkeys, bitmap scaling and
 * culture. Implementations can be disposed and compared, copy values from another instance through
 * Assign, persist through Save, and report changes through OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Spark.DAL
{
    public interface ICommonSettings : IDisposable,  IEquatable<ICommonSettings>
    {
        string CommonSettingsFileName { get; set; }

        List<LoginParameters> LoginParameters { get; set; }
    
        Guid ControlKeyboardUid { get; set; }

        bool UseHardwareRendering { get; set; }

        TimeSpan PresenterMinFrameQueuesLatency { get; set; }

        TimeSpan PresenterMaxFrameQueuesLatency { get; set; }

        void Assign(ICommonSettings settings);

        bool AreHotkeysEnabled { get; set; }

        BitmapScalingMode SelectedBitmapScalingMode { get; set; }

        string SelectedCulture { get; set; }

        void Save();

        event OnCommonSettingsChangedHandler OnChanged;
    }

    public delegate void OnCommonSettingsChangedHandler(object sender, CommonSettingsChangedEventArgs e);
}
