/*
 * Exposes all control keyboards and the available ones, scanning on demand or automatically, and
 * raises OnControlKeyboardAppear.
 */
using System.Collections.Generic;

namespace Spark.Client.Sdk.ControlKeyboards
{
    public interface IControlKeyboardManager
	{
	    IEnumerable<IControlKeyboard> ControlKeyboards { get; }
		IEnumerable<IControlKeyboard> AvailableControlKeyboards { get; }
		void StartAutoScan();
		void StopAutoScan();
		void Scan();

        event ControlKeyboardStatusChangedHandler OnControlKeyboardAppear;
	}
}
