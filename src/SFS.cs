/*
 * Gives the rest of the game one static entry point to the Sfs2X server client. Each static call
 * such as Connect, Login or SwitchRoom forwards to the matching abstract Definition method on a
 * singleton that is created on first use. Connection, login, zone and room details live in static
 * fields shared across scenes. Three static events let the implementation push extension
 * responses, lost connections and public chat messages out to subscribers.
 */
using UnityEngine;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Linq;
using System;

/*
 * Contains data that must be persisted across 2 or more scenes
 * 
 * */

public abstract class SFS : MonoBehaviour {
	/* State */
	static SFS _current;
	/// <summary>
	/// The first read creates the SFSProfile object. If that object is later destroyed, Unity's
	/// null comparison makes the next read create a fresh one.
	/// </summary>
	public static SFS current {
		get {
			if (_current == null) {
				GenerateSFSObject();
			}
			return _current;
		}
	}

	/// <summary>
	/// Each concrete client implements these. Callbacks default to null, so implementations get no
	/// callback when callers leave it out. SwitchRoom's failure callback receives a string.
	/// </summary>
	public abstract void ConnectDefinition(Action successCallBack = null, Action failureCallBack = null);
	public abstract void DisconnectDefinition(Action successCallBack);
	public abstract void LoginDefinition(string username, string password, string zone, Action successCallBack = null, Action failureCallBack = null);
	public abstract void LogoutDefinition(Action successCallBack = null, Action failureCallBack = null);
	public abstract void SwitchZoneDefinition(string zone, Action successCallBack = null, Action failureCallBack = null);
	public abstract void SwitchRoomDefinition(string room, Action successCallBack = null, Action<string> failureCallBack = null);
	public abstract void LeaveRoomDefinition(Action successCallBack = null, Action failureCallBack = null);
	public abstract void SendExtensionRequestDefinition(string cmd, ISFSObject parameters);
	public abstract void SendNewPublicMessageDefinition(string msg);

    public static string databaseAddress = Environment.GetEnvironmentVariable("DATABASE_ADDRESS") ?? "https://cardgame.example";

    /// <summary>
    /// These statics belong to the class rather than to a component, so they survive scene loads.
    /// Disconnect clears some of them, but not the username, password, room name or room id.
    /// </summary>
    public static bool connectedToServer;
	public static bool loggedIn;
	public static string loggedInUsername;
	public static string loggedInPassword;
 	public static string currentZone;
	public static Sfs2X.Entities.Room currentRoom;
	public static string currentRoomName;
	public static int currentRoomId;
	
	/// <summary>
	/// ElementAt(0) throws ArgumentOutOfRangeException when the user manager's list is empty.
	/// </summary>
	public static Sfs2X.Entities.User CurrentUser {
		get {
			return SFS_Online.sfs.UserManager.GetUserList().ElementAt(0); // hardcoding the index as there will only be 1 user of this device in the UserManager's list
		}
	}

	/// <summary>
	/// AddComponent&lt;SFS_Online&gt; followed by GetComponent&lt;SFS&gt; stores that component as
	/// _current, so _current is only set if SFS_Online derives from SFS. Each call makes a new
	/// object, even when one already exists.
	/// </summary>
	public static void GenerateSFSObject() {
		GameObject singleton = new GameObject();
		singleton.AddComponent<SFS_Online>();
		_current = singleton.GetComponent<SFS>();
		singleton.name = "SFSProfile";
	}

	public static void Connect(Action successCallBack = null, Action failureCallBack = null) {
		current.ConnectDefinition(successCallBack, failureCallBack);
	}

	/// <summary>
	/// The flags are cleared before the implementation runs, so code reading them inside the
	/// disconnect callback already sees the disconnected state.
	/// </summary>
	public static void Disconnect(Action successCallBack = null, Action failureCallBack = null) {
		connectedToServer = false;
		loggedIn = false;
		currentZone = string.Empty;
		currentRoom = null;
		current.DisconnectDefinition(successCallBack);
	}

	public static void Login(string username, string password, string zone, Action successCallBack = null, Action failureCallBack = null) {
		current.LoginDefinition(username, password, zone, successCallBack, failureCallBack);
	}

	public static void Logout(Action successCallBack = null, Action failureCallBack = null) {
		current.LogoutDefinition(successCallBack, failureCallBack);
	}

	public static void SwitchZone(string zone, Action successCallBack = null, Action failureCallBack = null) {
		current.SwitchZoneDefinition(zone, successCallBack, failureCallBack);
	}

	public static void SwitchRoom(string room, Action successCallBack = null, Action<string> failureCallBack = null) {
		current.SwitchRoomDefinition(room, successCallBack, failureCallBack);
    }

	public static void LeaveRoom(Action successCallBack = null, Action failureCallBack = null) {
        current.LeaveRoomDefinition(successCallBack, failureCallBack);
    }

	public static void SendExtensionRequest(string cmd, ISFSObject parameters) {
		current.SendExtensionRequestDefinition(cmd, parameters);
    }

    public static event Action<string, SFSObject> ExtensionResponseReceived;        // cmd, dataObject 
    /// <summary>
    /// With no subscribers the event is null and raising it does nothing. Otherwise each handler
    /// runs synchronously, in subscription order, before this method returns.
    /// </summary>
    public static void FireExtensionResponseReceived(string cmd, SFSObject dataObject) {
		if(ExtensionResponseReceived != null) {
			ExtensionResponseReceived(cmd, dataObject);
		}
    }

	public static event Action<string> ConnectionToServerLost;        // connectionLostReason
	/// <summary>
	/// Uses the same null-guarded raise, passing along the reason string supplied by the caller.
	/// </summary>
	public static void FireConnectionLostEvent(string connectionLostReason) {
		if(ConnectionToServerLost != null) {
			ConnectionToServerLost(connectionLostReason);
		}
    }

	public static void SendNewPublicMessage(string msg) {
		current.SendNewPublicMessageDefinition(msg);
	}

	public static event Action<string, string> OnNewPublicMessage; // sender, msg
	public static void FireNewPublicMessage(string sender, string msg) {
		if(OnNewPublicMessage != null) {
			OnNewPublicMessage(sender, msg);
		}
	}
}
