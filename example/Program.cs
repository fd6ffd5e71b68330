/*
 * Drives the game without a player. If SIGNIN_PLAYER_ID is unset, it sets a local player id and
 * name, then registers the boot scenes, loads Loader and runs up to 3000 single frames. Each frame
 * it prints any active TextMesh whose text changed. It clicks LoginButton every 30th frame while
 * no Google Play id is set and GPParse is idle, and clicks PlayButton once WelcomeMessage starts
 * with "Hi, ". It returns 0 on reaching Story or MapPlay and 1 when the frames run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The start: boots the game from scene 0 and plays its first minute as a player would (Login, then Play).</summary>
public static class Program
{
	public static int Main()
	{
		if (Environment.GetEnvironmentVariable("SIGNIN_PLAYER_ID") == null)
		{
			Environment.SetEnvironmentVariable("SIGNIN_PLAYER_ID", "local-player");
			Environment.SetEnvironmentVariable("SIGNIN_PLAYER_NAME", "Commander");
		}
		// A save counts as present when PlayerPrefs has the player name followed by _user_game_2.
		Console.WriteLine("PlayerPrefs: " + Host.PlayerPrefsFolder + (PlayerPrefs.HasKey(Environment.GetEnvironmentVariable("SIGNIN_PLAYER_NAME") + "_user_game_2") ? " (the last run's save)" : " (new player)"));
		BootScenes.Register();
		Host.LoadLevel("Loader");

		var shown = new Dictionary<TextMesh, string>();
		for (int frame = 0; frame < 3000; frame++)
		{
			Host.RunFrames(1);
			foreach (var text in Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<TextMesh>()).Where(t => t != null))
			{
				string before;
				if (!shown.TryGetValue(text, out before) || before != text.text) Console.WriteLine("[text] " + text.name + ": " + text.text.Replace("\n", " | "));
				shown[text] = text.text;
			}
			if (Application.loadedLevelName == "Story" || Application.loadedLevelName == "MapPlay")
			{
				Console.WriteLine("Gold " + UserData.goldPoint + ", crystals " + UserData.crystalPoint);
				Host.Quit();
				return 0;
			}
			var login = GameObject.Find("LoginButton");
			if (login != null && !GPParse.isBusy && LoginService.gpUserId == string.Empty && frame % 30 == 0)
			{
				Console.WriteLine("[click] LoginButton");
				Host.Click(login);
			}
			var welcome = GameObject.Find("WelcomeMessage");
			var play = GameObject.Find("PlayButton");
			if (play != null && welcome != null && welcome.GetComponent<TextMesh>().text.StartsWith("Hi, "))
			{
				Console.WriteLine("[click] PlayButton");
				Host.Click(play);
			}
		}
		Console.WriteLine("The start did not reach the main map.");
		return 1;
	}
}
