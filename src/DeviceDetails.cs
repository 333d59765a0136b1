using UnityEngine;
using System.Linq;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// This device's network address and platform, sent with every login.
/// </summary>
public static class DeviceDetails {
	public static string DeviceIP {
		get {
			IPAddress address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
			return address == null ? IPAddress.Loopback.ToString() : address.ToString();
		}
	}

	public static string DeviceType {
		get { return Application.platform.ToString(); }
	}
}
