// Stand-in for Unity's Social API and Game Center: sign-in is refused, reports fail, the UIs show nothing.
using System;

namespace UnityEngine {

	public class LocalUser {
		public bool authenticated;
		public string userName = string.Empty;
		public string id = string.Empty;
		public bool underage;

		public void Authenticate(Action<bool> callback) {
			Console.WriteLine("Social sign-in refused");
			callback(false);
		}
	}

	public static class Social {
		public static LocalUser localUser = new LocalUser();
		public static void ReportScore(long score, string board, Action<bool> callback) { callback(false); }
		public static void ReportProgress(string achievement, double progress, Action<bool> callback) { callback(false); }
		public static void ShowAchievementsUI() {}
	}
}

namespace UnityEngine.SocialPlatforms {
	public enum TimeScope { Today, Week, AllTime }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
	public static class GameCenterPlatform {
		public static void ShowLeaderboardUI(string board, TimeScope scope) {}
		public static void ShowDefaultAchievementCompletionBanner(bool value) {}
	}
}
