// Stand-in for the Rewired input plugin: ReInput, the entry point to the players and controller events.
using System;
using System.Collections.Generic;

namespace Rewired {
	public static class ReInput {
		static PlayerHelper playerHelper = new PlayerHelper();

		static ReInput() {
			UnityEngine.Engine.EndOfFrame += () => { foreach (Player p in playerHelper.all.Values) p.EndOfFrame(); };
		}

		/// <summary>
		/// Always true in this stub; in Rewired it is false until the input system has initialized.
		/// </summary>
		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get { return playerHelper; } }

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		internal static void RaiseConnected(bool connected) {
			Action<ControllerStatusChangedEventArgs> e = connected ? ControllerConnectedEvent : ControllerDisconnectedEvent;
			if (e != null) e(new ControllerStatusChangedEventArgs());
		}

		public class PlayerHelper {
			internal Dictionary<int, Player> all = new Dictionary<int, Player>();

			//One Player per id
			public Player GetPlayer(int playerId) {
				Player p;
				if (!all.TryGetValue(playerId, out p)) { p = new Player(); all[playerId] = p; }
				return p;
			}
		}
	}
}
