using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class ControlKeyboardOptionsTests
    {
        private class Keyboard : IControlKeyboard
        {
            public Keyboard(string name) { Uid = Guid.NewGuid(); Name = name; IsAvailable = true; Status = ConnectionStatus.Connected; }
            public bool IsJoystickSupported { get { return true; } }
            public bool IsShuttleSupported { get { return true; } }
            public bool IsKeyboardSupported { get { return true; } }
            public string Model { get { return "DCZ"; } }
            public string Vendor { get { return "Videotec"; } }
            public string Name { get; private set; }
            public Guid Uid { get; private set; }
            public bool IsAvailable { get; private set; }
            public ConnectionStatus Status { get; private set; }
            public bool ContinuosMode { get; set; }
            public void Connect() { }
            public void Disconnect() { }
            public void Dispose() { }
            public event ConnectionStatusChangedHandler OnConnectionStatusChanged;
            public event AvailableChangedHandler OnAvailableChanged;
            public event PanTiltPositionHandler OnPanTiltPosition;
            public event ZoomPositionHandler OnZoomPosition;
            public event ShuttlePositionHandler OnShuttlePosition;
            public event EventHandler OnJogPrev, OnJogNext, OnHome, OnRec, OnPlay, OnStop, OnPause, OnRewind, OnFastForward,
                OnFocusAuto, OnFocusNear, OnFocusFar, OnIrisAuto, OnIrisOpen, OnIrisClose, OnSpeedIncrement, OnSpeedDecrement,
                OnWasher, OnWiper, OnPrevFrame, OnNextFrame, OnFirstFrame, OnLastFrame;
            public event PresetHandler OnPreset;
            public event PatrolHandler OnPatrol;
        }

        private class KeyboardManager : IControlKeyboardManager
        {
            public readonly List<IControlKeyboard> Keyboards = new List<IControlKeyboard>();
            public IEnumerable<IControlKeyboard> ControlKeyboards { get { return Keyboards; } }
            public IEnumerable<IControlKeyboard> AvailableControlKeyboards { get { return Keyboards.Where(k => k.IsAvailable); } }
            public void StartAutoScan() { }
            public void StopAutoScan() { }
            public void Scan() { }
            public event ControlKeyboardStatusChangedHandler OnControlKeyboardAppear;

            public void Plug(IControlKeyboard keyboard)
            {
                Keyboards.Add(keyboard);
                OnControlKeyboardAppear(this, new ControlKeyboardStatusChangedArgs(keyboard));
            }
        }

        [Fact]
        public void Keyboards_of_the_manager_are_listed_and_the_one_of_the_settings_selected_even_when_it_is_plugged_later()
        {
            var broker = new MessageBroker(null);
            var dispatcher = new InlineDispatcher();
            var manager = new KeyboardManager();
            var first = new Keyboard("first");
            var second = new Keyboard("second");
            manager.Keyboards.Add(first);
            manager.Keyboards.Add(second);
            var resolver = new DelegateViewModelResolver(() => new ControlKeyboardViewModel(broker, dispatcher, null, null));

            using (var options = new ControlKeyboardOptionsViewModel(broker, dispatcher, null, resolver, manager, null))
            {
                options.Initialize(second.Uid);

                Assert.Equal(new[] { "first", "second" }, options.ControlKeyboardVMs.Select(vm => vm.Name));
                Assert.Equal(second.Uid, options.SelectedControlKeyboardVM.InstanceUid);

                var later = new Keyboard("later");
                options.Initialize(later.Uid);
                Assert.Null(options.SelectedControlKeyboardVM);

                manager.Plug(later);

                Assert.Equal(3, options.ControlKeyboardVMs.Count);
                Assert.Equal(later.Uid, options.SelectedControlKeyboardVM.InstanceUid);

                options.SelectControlKeyboard(first.Uid);
                Assert.Equal("first", options.SelectedControlKeyboardVM.Name);
            }
        }
    }
}
