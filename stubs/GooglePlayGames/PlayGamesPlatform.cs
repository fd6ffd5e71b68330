// Stand-in for Google Play Games (GPGS): activating the platform signs in a local player whose id and name come from the
// settings SIGNIN_PLAYER_ID and SIGNIN_PLAYER_NAME; with no id set, sign-in fails. No Google service is reached.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public string userName { get; private set; }
			public string id { get; private set; }
			public bool authenticated { get; private set; }
			public bool underage { get { return false; } }
			public void Authenticate(Action<bool> callback)
			{
				string playerId = Environment.GetEnvironmentVariable("SIGNIN_PLAYER_ID");
				authenticated = !string.IsNullOrEmpty(playerId);
				id = authenticated ? playerId : "";
				userName = authenticated ? (Environment.GetEnvironmentVariable("SIGNIN_PLAYER_NAME") ?? playerId) : "";
				callback(authenticated);
			}
		}

		static PlayGamesPlatform instance;
		readonly LocalUser user = new LocalUser();
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }
		public ILocalUser localUser { get { return user; } }

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { instance = new PlayGamesPlatform(); }
		public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }
	}
}
