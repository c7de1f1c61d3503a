// Stand-in for the Rewired input plugin: a player's buttons and axes, set by the host.
using System.Collections.Generic;

namespace Rewired {
	public class Player {
		HashSet<string> down = new HashSet<string>();
		Dictionary<string, float> axes = new Dictionary<string, float>();
		public ControllerHelper controllers = new ControllerHelper();

		internal Player() { }

		public bool GetButtonDown(string actionName) { return down.Contains(actionName); }
		public float GetAxis(string actionName) {
			float v;
			return axes.TryGetValue(actionName, out v) ? v : 0f;
		}

		//Host: the button is down during the next frame only
		public void PressButton(string actionName) { down.Add(actionName); }
		//Host: the axis holds its value until changed
		public void SetAxis(string actionName, float value) { axes[actionName] = value; }

		internal void EndOfFrame() { down.Clear(); }

		public class ControllerHelper {
			int count;
			//Settable by the host; a change raises ReInput's (dis)connected event
			public int joystickCount {
				get { return count; }
				set {
					int old = count;
					count = value;
					if (value > old) ReInput.RaiseConnected(true);
					if (value < old) ReInput.RaiseConnected(false);
				}
			}
		}
	}
}
