using System;

namespace Spark.Client.Sdk.ControlKeyboards
{
    public interface IControlKeyboard : IDisposable
	{
		#region Public Properties

		bool IsJoystickSupported { get; }
		bool IsShuttleSupported { get; }
		bool IsKeyboardSupported { get; }

		string Model { get; }
		string Vendor { get; }
		string Name { get; }
		System.Guid Uid { get; }

		/// <summary>
		/// Is available
		/// A persistend setting which can be used to let the client see if the input device is (not) available for further use in a standby or suppressed state
		/// </summary>
		bool IsAvailable { get; }

		ConnectionStatus Status { get; }

		bool ContinuosMode { get; set; }

		#endregion

		#region Public methods

		void Connect();
		void Disconnect();

		#endregion

		#region Public events
		/// <summary>
		/// Occurs when ConnectionStatus is changed
		/// </summary>
		event ConnectionStatusChangedHandler OnConnectionStatusChanged;

		/// <summary>
		/// Occurs when Availability is changed
		/// </summary>
		event AvailableChangedHandler OnAvailableChanged;

		event PanTiltPositionHandler OnPanTiltPosition;
		event ZoomPositionHandler OnZoomPosition;
		event ShuttlePositionHandler OnShuttlePosition;

		event System.EventHandler OnJogPrev;
		event System.EventHandler OnJogNext;

        event System.EventHandler OnHome;
		event System.EventHandler OnRec;
		event System.EventHandler OnPlay;
		event System.EventHandler OnStop;
		event System.EventHandler OnPause;
		event System.EventHandler OnRewind;
		event System.EventHandler OnFastForward;

		event System.EventHandler OnFocusAuto;
		event System.EventHandler OnFocusNear;
		event System.EventHandler OnFocusFar;

		event System.EventHandler OnIrisAuto;
		event System.EventHandler OnIrisOpen;
		event System.EventHandler OnIrisClose;

		event System.EventHandler OnSpeedIncrement;
		event System.EventHandler OnSpeedDecrement;

		event PresetHandler OnPreset;
		event PatrolHandler OnPatrol;

		event System.EventHandler OnWasher;
		event System.EventHandler OnWiper;

		event System.EventHandler OnPrevFrame;
		event System.EventHandler OnNextFrame;
		event System.EventHandler OnFirstFrame;
		event System.EventHandler OnLastFrame;
		#endregion
	}
}
