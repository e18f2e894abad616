/*
 * Each setter changes the static flag and the stored "Notify" preference together and saves them;
 * an unset preference reads as on.
 */
using UnityEngine;

// 通知のオン・オフ（設定 "Notify"）
public static class MyNotify {
	public static bool notify = MySys.Prefs_GetBool("Notify", true);

	public static void SetEnabled() {
		notify = true;
		MySys.Prefs_SetBool("Notify", true);
		PlayerPrefs.Save();
	}

	public static void SetDisabled() {
		notify = false;
		MySys.Prefs_SetBool("Notify", false);
		PlayerPrefs.Save();
	}
}
