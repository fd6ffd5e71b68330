/*
 * Gathers every Unity log message into one static string separated by "@" and shows it in a
 * TextMesh, with each "@" turned into a line break. Start calls OnEnable a second time, and Stop
 * removes the callback.
 */
using UnityEngine;

public class LogLog : MonoBehaviour {
	public GameObject textOutput;
	/// <summary>
	/// Static, so all instances share the text and it outlives any one object.
	/// </summary>
	static string output = "";
	
	void OnEnable() {
		Application.RegisterLogCallback(HandleLog);
	}
	
	void OnDisable() {
		Application.RegisterLogCallback(null);
	}
	
	void HandleLog(string logString, string stackTrace, LogType type) {
		// Only the message is kept; the stack trace and log type are dropped.
		output += logString + "@";
	}
	
	// Use this for initialization
	void Start () {
		OnEnable();
	}
	
	public void Print() {
		textOutput.GetComponent<TextMesh>().text = "" + output.Replace("@", "\n");
		
	}
	
	public void Clean() {
		output = "";
	}
	
	public void Stop() {
		OnDisable();
	}
}
