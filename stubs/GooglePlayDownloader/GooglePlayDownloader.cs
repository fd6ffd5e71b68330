// Stand-in for the Google Play OBB downloader plugin: this is not Android, and no expansion file is ever downloaded.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return false; }
	public static string GetExpansionFilePath() { return Application.dataPath; }
	public static string GetMainOBBPath(string expansionFilePath)
	{
		string main = Path.Combine(expansionFilePath, "main.obb");
		return File.Exists(main) ? main : null;
	}
	public static void FetchOBB() { Debug.Log("GooglePlayDownloader: no expansion file can be fetched here"); }
}
