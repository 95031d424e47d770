/*
 * Stores login and progress values in PlayerPrefs under fixed keys, and prefers the live Facebook
 * token and user id whenever one exists. Each setter writes its value and saves at once. LogOut
 * and the Forget methods delete keys without calling PlayerPrefs.Save.
 */
using Facebook.Unity;
using System;
using UnityEngine;

namespace Ralleno.Common
{
	public static class Auth
	{
		private const string AccessTokenPlayerPrefsKey = "mw_access_token";
		private const string UserIdPlayerPrefsKey = "mw_user_id";
		private const string UserEmailPlayerPrefsKey = "mw_user_email";
		private const string UserPasswordPlayerPrefsKey = "mw_user_password";
		private const string UserPlayedGamePrefsKey = "mw_user_played_game";
		private const string UserVisitedHomeScenePrefsKey = "mw_user_visited_home_scene";

		public static string AccessToken
		{
			get
			{
				// While a Facebook token is current, it takes precedence over the stored token, so
				// a value written through the setter is not returned.
				if (Facebook.Unity.AccessToken.CurrentAccessToken != null)
					return Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;

				return PlayerPrefs.GetString(AccessTokenPlayerPrefsKey);
			}
			set
			{
				PlayerPrefs.SetString(AccessTokenPlayerPrefsKey, value);
				PlayerPrefs.Save();
			}
		}

		public static long UserId
		{
			get
			{
				if (Facebook.Unity.AccessToken.CurrentAccessToken != null)
					return long.Parse(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);

				// An unset key gives an empty string and yields 0. Stored text that is not a
				// number makes long.Parse throw.
				return String.IsNullOrEmpty(PlayerPrefs.GetString(UserIdPlayerPrefsKey)) ? 0 : long.Parse(PlayerPrefs.GetString(UserIdPlayerPrefsKey));
			}
			set
			{
				PlayerPrefs.SetString(UserIdPlayerPrefsKey, value.ToString());
				PlayerPrefs.Save();
			}
		}

		public static string Email
		{
			get
			{
				return PlayerPrefs.GetString(UserEmailPlayerPrefsKey);
			}
			set
			{
				PlayerPrefs.SetString(UserEmailPlayerPrefsKey, value);
				PlayerPrefs.Save();
			}
		}

		public static string Password
		{
			get
			{
				return PlayerPrefs.GetString(UserPasswordPlayerPrefsKey);
			}
			set
			{
				PlayerPrefs.SetString(UserPasswordPlayerPrefsKey, value);
				PlayerPrefs.Save();
			}
		}

		public static bool PlayedGame
		{
			get
			{
				// bool.ToString gives "True", so this reads true only when the setter last wrote
				// true.
				return PlayerPrefs.GetString(UserPlayedGamePrefsKey) == true.ToString();
			}
			set
			{
				PlayerPrefs.SetString(UserPlayedGamePrefsKey, value.ToString());
				PlayerPrefs.Save();
			}
		}

		public static bool VisitedHomeScene
		{
			get
			{
				return PlayerPrefs.GetString(UserVisitedHomeScenePrefsKey) == true.ToString();
			}
			set
			{
				PlayerPrefs.SetString(UserVisitedHomeScenePrefsKey, value.ToString());
				PlayerPrefs.Save();
			}
		}

		public static bool IsGuest
		{
			get
			{
				// Checks the token text for a marker substring, whichever source supplied it. An
				// empty stored token gives false.
				return AccessToken.Contains("mobileguest");
			}
		}

		public static void LogOut()
		{
			if (FB.IsInitialized)
				FB.LogOut();

			// Unlike ForgetGuest, this keeps the stored email and password.
			PlayerPrefs.DeleteKey(UserIdPlayerPrefsKey);
			PlayerPrefs.DeleteKey(AccessTokenPlayerPrefsKey);
		}

		public static void ForgetGuest()
		{
			PlayerPrefs.DeleteKey(UserIdPlayerPrefsKey);
			PlayerPrefs.DeleteKey(AccessTokenPlayerPrefsKey);
			PlayerPrefs.DeleteKey(UserEmailPlayerPrefsKey);
			PlayerPrefs.DeleteKey(UserPasswordPlayerPrefsKey);
		}

		public static void ForgetPlayedGame()
		{
			PlayerPrefs.DeleteKey(UserPlayedGamePrefsKey);
		}

		public static void ForgetVisitedHomeScene()
		{
			PlayerPrefs.DeleteKey(UserVisitedHomeScenePrefsKey);
		}
	}
}
