// Stand-in for Google Analytics for Unity v3: records each event and writes it to the log; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public string bundleVersion;
	/// <summary>Every event logged in this process: category, action, label, value.</summary>
	public static readonly List<string[]> events = new List<string[]>();

	public void LogEvent(string category, string action, string label, long value)
	{
		events.Add(new[] { category, action, label, value.ToString() });
		Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
	}
}
