// Stand-in for the Rewired input plugin: the argument of the controller connected/disconnected events.
using System;

namespace Rewired {
	public class ControllerStatusChangedEventArgs : EventArgs {
	}
}
