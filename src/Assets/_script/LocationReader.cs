/*
 * Finds the device's country code once at start and publishes it in the static countryCode and
 * isLocationFound fields. ReadIP gets an IP address in one of two ways. When Unity reports a
 * public address it reads the host's DNS entry; otherwise it requests an IP-echo page over HTTP.
 * ReadIPLocation sends the IP to a JSON geolocation service, and the reply is parsed into
 * LocationIPData with LitJson. Update polls the single WWW request each frame, moves from the IP
 * step to the location step, and reissues the current step if it is still pending after 180
 * seconds.
 */
using UnityEngine;
using System;
using System.Net;
using LitJson;

public class LocationReader : MonoBehaviour {
	public static bool isLocationFound = false;
	protected WWW connection;
	protected string ipAddress = string.Empty;
	public static string countryCode = string.Empty;
	
	protected LocationIPData locationIPData;

	protected float connectionTimer = 0;
	protected string connectionStatus = string.Empty;

	void Start() {
		ReadIP();
	}
	
	void Update() {
		if (connection != null) {
			if (connection.isDone) {
				WWW done = connection;
				if (connectionStatus == "readIp") {
					if (!String.IsNullOrEmpty(connection.error)) {
						Debug.Log("LocationReader: IP read response fault: " + connection.error);
					} else {
						// Keeps the text between the first ':' and the next '<', for example
						// "...Address: abc</body>" yields " abc" with its leading space.
						ipAddress = connection.text.Substring(connection.text.IndexOf(":") + 1);
						ipAddress = ipAddress.Substring(0, ipAddress.IndexOf("<"));
						
						ReadIPLocation();
					}
				} else {
					if (!String.IsNullOrEmpty(connection.error)) {
						Debug.Log("LocationReader: IP Location read response fault: " + connection.error);
					} else {
						connection = null;
						locationIPData = JsonMapper.ToObject<LocationIPData>(done.text);
						
						Debug.Log("LocationReader: IP: [" + ipAddress + "], Country code: " + locationIPData.country_code);
						
						if (locationIPData.country_code != null && 
							!string.IsNullOrEmpty(locationIPData.country_code)) {
							// Only a non-empty code sets the static fields; otherwise they keep
							// their defaults.
							isLocationFound = true;
							countryCode = locationIPData.country_code;
						}
					}
				}
				// Clears the finished request only if handling it started no new one, so a
				// location request begun from the IP step survives. After an error nothing is
				// retried.
				if (connection == done) connection = null;
			} else if (connectionTimer > 0) {
				connectionTimer -= Time.deltaTime;
				
				if (connectionTimer <= 0) {
					if (connectionStatus == "readIp") {
						ReadIP();
					} else {
						ReadIPLocation();
					}
				}
			}
		}
	}
	
	protected void ReadIP() {
		// The DNS path takes the last address listed for the host name.
		if (Network.HavePublicAddress()) {
			String hostname = System.Net.Dns.GetHostName();
			IPHostEntry ips = System.Net.Dns.GetHostEntry(hostname);
			IPAddress[] ipadrlist = ips.AddressList;
			ipAddress = ipadrlist[ipadrlist.Length - 1].ToString();

			ReadIPLocation();
		} else {
			connectionTimer = 180.0f;
			connectionStatus = "readIp";
			connection = new WWW("http://checkip.dyndns.org/");
		}
	}
	
	protected void ReadIPLocation() {
		// Does nothing when no IP is known, leaving connection as it was.
		if (ipAddress != null && !string.IsNullOrEmpty(ipAddress)) {
			Debug.Log("LocationReader: IP :" + ipAddress);
			connectionTimer = 180.0f;
			connectionStatus = "readIpLocation";
			connection = new WWW("http://freegeoip.net/json/" + ipAddress);
		}
	}
}

/// <summary>
/// Field names match the geolocation reply's JSON keys so JsonMapper can fill them; keys missing
/// from the reply leave these defaults.
/// </summary>
public class LocationIPData {
	public string ip = string.Empty;
	public string country_code = string.Empty;
	public string country_name = string.Empty;
	public string region_code = string.Empty;
	public string region_name = string.Empty;
	public string city = string.Empty;
	public string zip_code = string.Empty;
	public string time_zone = string.Empty;
	public float latitude = 0;
	public float longitude = 0;
	public int metro_code = 0;
}
