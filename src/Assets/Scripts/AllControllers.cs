using UnityEngine;
using Rewired;

public class AllControllers : MonoBehaviour {

	public Player pInGame;                                              //      Переменная, в которой лежит идентификатор игрока.
	public bool isReady;

	void Awake () {
		GV.cAllControllers = this;
		DontDestroyOnLoad(gameObject);
		ReInput.ControllerConnectedEvent += JoystickConnected; // bind to event Joystick connected to device
		ReInput.ControllerDisconnectedEvent += JoystickDisconnected; // bind to event Joystick disconnected from device
	}

	void JoystickConnected (ControllerStatusChangedEventArgs args) {
		GV.cControlCaptionCTL.Init();
	}

	void JoystickDisconnected (ControllerStatusChangedEventArgs args) {
		GV.cControlCaptionCTL.Init();
	}

	public void Init () {
		pInGame = ReInput.players.GetPlayer (0);                                  //      Назначается Player | Id = 0.
		GV.cControlCaptionCTL.Init();
		isReady = true;
	}

	void Update () {
		if (!ReInput.isReady) return;
	}
}
