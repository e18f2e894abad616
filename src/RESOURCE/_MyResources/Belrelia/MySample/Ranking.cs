/*
 * Wraps Unity's Social API for sign-in, leaderboards and achievements, using static flags as
 * shared state. Auth reads a saved opt-in preference and starts authentication.
 * ProcessAuthentication stores the result in successAuth, and every show and report call checks
 * that flag first. A failed sign-in saves UseSocial as false, so later Auth calls on Android
 * return without trying. Report calls clear successReport and let the async callback set it.
 */
using UnityEngine;
public static class Ranking {
	// - ランキングフラグ
	static public bool successAuth   = false;			// 認証状態保持フラグ
	static public bool successReport = false;			// 送信状態保持フラグ
	static public bool useSocial     = true;			// [アイテム]ランキングを有効フラグ
	static public bool authing = false;
	
	static public void Auth() { 							// どこでも：初期をAuth

		useSocial = MySys.Prefs_GetBool("UseSocial", true);
		// On iOS the saved preference is overridden, so a false value stored by an earlier failure
		// only blocks sign-in on Android.
		if(Application.platform == RuntimePlatform.IPhonePlayer) { useSocial = true; }
		if (Application.platform == RuntimePlatform.Android) { if (useSocial == false) { return; } }		// 禁止されてたら何もしない

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Social.localUser.Authenticate(ProcessAuthentication);		// iOS/UNITY
		} else {
			// authing marks a sign-in in progress so ReAuth does not start a second one; the
			// callback clears it.
			authing = true;
			Social.localUser.Authenticate(ProcessAuthentication);		// iOS/UNITY
		}
	}

	static public void ReAuth() { 							// どこでも：初期をAuth
		if (Social.localUser.authenticated == true) { return; }
		if (authing == true) { return; }
		Auth();
	}

    static void ProcessAuthentication(bool success) {
		authing = false;
		// On any platform other than iPhone and Android the callback only clears authing, so
		// successAuth stays false and every gated call below returns at once.
		if (Application.platform != RuntimePlatform.IPhonePlayer && 
		    Application.platform != RuntimePlatform.Android) { return; }
		// ゲームセンターを許可してなかったら
		successAuth = success;
		// A failure saves UseSocial=false straight away; the next Auth on Android then returns
		// before authenticating.
		if(successAuth == false) {
			// Androidでだめならこの判定を抜けて無効化
			MySys.Prefs_SetBool("UseSocial", false);
			PlayerPrefs.Save ();
		}
        Debug.Log("AUTH = " + "Nam:" + Social.localUser.userName
          + "/ID:" + Social.localUser.id
          + "/IsUnderage:" + Social.localUser.underage
          + "[" + (success ? "SUCCESS!" : "FAILURE") + "]" );
    }

	static public void SignOut() { 							// どこでも：初期をAuth
	}
		
	static public void ShowLeaderboardUI() { ShowLeaderboardUI(string.Empty); }		// -- ギャラリー表示に必要

	static public void ShowLeaderboardUI(string id) {			// -- ギャラリー表示に必要
		if(successAuth == false) { return ; }			// 認証完了してない場合スルー
		// Only the iPhone branch opens a board, through GameCenterPlatform with the all-time
		// scope; an empty id comes from the parameterless overload.
		if (Application.platform == RuntimePlatform.IPhonePlayer) { UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowLeaderboardUI(id, UnityEngine.SocialPlatforms.TimeScope.AllTime); } 
		else 
		if (Application.platform == RuntimePlatform.Android) {
		}
	}

	static public void ReportScore(string id, long score) {
		if(successAuth == false) { return ; }	// 認証完了してない場合スルー
		// Clearing first means a poller sees false until the callback reports success. All reports
		// share this one flag, so overlapping reports overwrite each other's result.
		successReport = false; 					// 送信する前に送信成功フラグを消去 for UNITY
        if (Application.platform == RuntimePlatform.IPhonePlayer) { Social.ReportScore(score, id, (bool success) => { successReport = success; Debug.Log("Leaderboard [" + id + "] Report : " + (success ? "Success!" : "Failure!")); }); }
        else if (Application.platform == RuntimePlatform.Android) { Social.ReportScore(score, id, (bool success) => { successReport = success; Debug.Log("Leaderboard [" + id + "] Report : " + (success ? "Success!" : "Failure!")); }); }
	}

	// ---
	static public void ShowAchievementsUI() {
		if(successAuth == false) { return ; }	// 認証完了してない場合スルー
		if (Application.platform != RuntimePlatform.IPhonePlayer && 
		    Application.platform != RuntimePlatform.Android) { return; }		// iOSでもＵｎｉｔｙでもＯＲ条件
		Social.ShowAchievementsUI();		// ギャラリー表示の処理
	}

	static public void ReportProgress(string id, double prg) { 	// 汎用的な進捗送信
		if(successAuth == false) { return ; }	// 認証完了してない場合スルー
		successReport = false;					// 送信する前に送信成功フラグを消去
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// Turns on the built-in completion banner before each progress report on iPhone.
			UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
			Social.ReportProgress(id, prg, (bool success) => { successReport = success; Debug.Log("Achivement [" + id + "] Report : " + (success ? "Success!" : "Failure!")); } );
		}
		else
		if (Application.platform == RuntimePlatform.Android) {
			Social.ReportProgress(id, prg, (bool success) => { successReport = success; Debug.Log("Achivement [" + id + "] Report : " + (success ? "Success!" : "Failure!")); } );
		}
	}
}
