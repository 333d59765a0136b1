/*
 * Connects, logs in, switches zones and rooms, and sends requests over one shared SmartFox client,
 * turning its events into the callbacks handed to the SFS operations and into the shared
 * connectedToServer, loggedIn, currentZone and currentRoom state. Each operation stores its
 * callbacks in static fields, sends its request and returns. Update pumps the client's events each
 * frame, and the matching handler clears that operation's callbacks and calls one of them. Logging
 * in while already logged in, and switching zone, both log out first and then log in again from
 * the logout callback.
 */
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;

/*
 * The SFS that talks to the game server. One SmartFox client serves every scene; the callbacks
 * of the operation in progress wait in the fields below until the server answers.
 * */

public class SFS_Online : SFS {
	/// <summary>
	/// The client and all its listeners are made once, when the type is first used, so every
	/// SFS_Online instance shares them.
	/// </summary>
	public static SmartFox sfs = NewClient();
	/// <summary>
	/// SFS_HOST / SFS_PORT point the game at a server; else SelectServer's first server.
	/// </summary>
	public static string serverHost = Environment.GetEnvironmentVariable("SFS_HOST") ?? "beta.game-server.example";
	/// <summary>
	/// int.Parse throws on a non-numeric SFS_PORT, so the type fails to initialise.
	/// </summary>
	public static int serverPort = int.Parse(Environment.GetEnvironmentVariable("SFS_PORT") ?? "9933");

	static Action connectSuccess, connectFailure, disconnectSuccess, loginSuccess, loginFailure, logoutSuccess, roomSuccess, leaveSuccess;
	static Action<string> roomFailure;
	static string pendingPassword, pendingZone;

	static SmartFox NewClient() {
		SmartFox client = new SmartFox();
		client.AddEventListener(SFSEvent.CONNECTION, OnConnection);
		client.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
		client.AddEventListener(SFSEvent.LOGIN, OnLogin);
		client.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
		client.AddEventListener(SFSEvent.LOGOUT, OnLogout);
		client.AddEventListener(SFSEvent.ROOM_JOIN, OnRoomJoin);
		client.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, OnRoomJoinError);
		client.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
		client.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
		client.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
		return client;
	}

	/// <summary>
	/// Kept across scene loads so that Update keeps pumping the shared client's events in every
	/// scene.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		sfs.ProcessEvents();
	}

	/// <summary>
	/// The field is cleared before the call, so each stored callback runs at most once, and a
	/// callback that starts another operation of the same kind keeps its newly stored callback.
	/// </summary>
	static void Call(ref Action callBack) {
		Action call = callBack;
		callBack = null;
		if (call != null) call();
	}

	public override void ConnectDefinition(Action successCallBack = null, Action failureCallBack = null) {
		// When already connected, success is answered at once and any callbacks stored earlier
		// stay in place.
		if (sfs.IsConnected) {
			connectedToServer = true;
			if (successCallBack != null) successCallBack();
			return;
		}
		connectSuccess = successCallBack;
		connectFailure = failureCallBack;
		sfs.Connect(serverHost, serverPort);
	}

	public override void DisconnectDefinition(Action successCallBack) {
		if (!sfs.IsConnected) {
			if (successCallBack != null) successCallBack();
			return;
		}
		disconnectSuccess = successCallBack;
		sfs.Disconnect();
	}

	public override void LoginDefinition(string username, string password, string zone, Action successCallBack = null, Action failureCallBack = null) {
		if (loggedIn) {
			// The login starts again from logout's success callback, when loggedIn is false.
			LogoutDefinition(() => LoginDefinition(username, password, zone, successCallBack, failureCallBack), failureCallBack);
			return;
		}
		loginSuccess = successCallBack;
		loginFailure = failureCallBack;
		// Held until OnLogin, which copies them to loggedInPassword and currentZone only when the
		// login succeeds.
		pendingPassword = password;
		pendingZone = zone;
		sfs.Send(new LoginRequest(username, password, zone));
	}

	public override void LogoutDefinition(Action successCallBack = null, Action failureCallBack = null) {
		if (!loggedIn) {
			if (successCallBack != null) successCallBack();
			return;
		}
		logoutSuccess = successCallBack;
		sfs.Send(new LogoutRequest());
	}

	public override void SwitchZoneDefinition(string zone, Action successCallBack = null, Action failureCallBack = null) {
		// Read before logging out, so the new login reuses the same account with the new zone.
		string username = loggedInUsername, password = loggedInPassword;
		LogoutDefinition(() => LoginDefinition(username, password, zone, successCallBack, failureCallBack), failureCallBack);
	}

	public override void SwitchRoomDefinition(string room, Action successCallBack = null, Action<string> failureCallBack = null) {
		roomSuccess = successCallBack;
		roomFailure = failureCallBack;
		sfs.Send(new JoinRoomRequest(room));
	}

	public override void LeaveRoomDefinition(Action successCallBack = null, Action failureCallBack = null) {
		if (currentRoom == null) {
			if (successCallBack != null) successCallBack();
			return;
		}
		leaveSuccess = successCallBack;
		sfs.Send(new LeaveRoomRequest());
	}

	public override void SendExtensionRequestDefinition(string cmd, ISFSObject parameters) {
		sfs.Send(new ExtensionRequest(cmd, parameters));
	}

	public override void SendNewPublicMessageDefinition(string msg) {
		sfs.Send(new PublicMessageRequest(msg));
	}

	static void OnConnection(BaseEvent evt) {
		// The event's success flag picks which stored callback runs; both fields are cleared
		// before it is called.
		connectedToServer = (bool)evt.Params["success"];
		Action call = connectedToServer ? connectSuccess : connectFailure;
		connectSuccess = connectFailure = null;
		if (call != null) call();
	}

	/// <summary>
	/// A lost connection resets the login, zone and room state. A pending disconnect's callback
	/// runs first, then listeners get the reason.
	/// </summary>
	static void OnConnectionLost(BaseEvent evt) {
		connectedToServer = false;
		loggedIn = false;
		currentZone = string.Empty;
		currentRoom = null;
		Call(ref disconnectSuccess);
		FireConnectionLostEvent((string)evt.Params["reason"]);
	}

	static void OnLogin(BaseEvent evt) {
		loggedIn = true;
		loggedInUsername = ((User)evt.Params["user"]).Name;
		loggedInPassword = pendingPassword;
		currentZone = pendingZone;
		loginFailure = null;
		Call(ref loginSuccess);
	}

	/// <summary>
	/// The server's error text is only logged; the failure callback takes no arguments.
	/// </summary>
	static void OnLoginError(BaseEvent evt) {
		Debug.Log("Login failed: " + evt.Params["errorMessage"]);
		loginSuccess = null;
		Call(ref loginFailure);
	}

	static void OnLogout(BaseEvent evt) {
		loggedIn = false;
		currentZone = string.Empty;
		currentRoom = null;
		Call(ref logoutSuccess);
	}

	static void OnRoomJoin(BaseEvent evt) {
		currentRoom = (Room)evt.Params["room"];
		currentRoomName = currentRoom.Name;
		currentRoomId = currentRoom.Id;
		roomFailure = null;
		Call(ref roomSuccess);
	}

	/// <summary>
	/// The room failure callback gets the server's error message, unlike the other failure
	/// callbacks.
	/// </summary>
	static void OnRoomJoinError(BaseEvent evt) {
		Action<string> failure = roomFailure;
		roomSuccess = null;
		roomFailure = null;
		if (failure != null) failure((string)evt.Params["errorMessage"]);
	}

	static void OnUserExitRoom(BaseEvent evt) {
		// Only our own exit completes a pending LeaveRoom; other users leaving the room are
		// ignored.
		if (!((User)evt.Params["user"]).IsItMe) return;
		currentRoom = null;
		Call(ref leaveSuccess);
	}

	static void OnExtensionResponse(BaseEvent evt) {
		FireExtensionResponseReceived((string)evt.Params["cmd"], (SFSObject)evt.Params["params"]);
	}

	static void OnPublicMessage(BaseEvent evt) {
		FireNewPublicMessage(((User)evt.Params["sender"]).Name, (string)evt.Params["message"]);
	}
}
