/*
 * Fits the screen, camera and background over several frames. Static Setup stores two corner
 * positions and a background name and rewinds a state machine shared by every instance. Each
 * Update then steps from LAUNCH to INIT to READY, passing those values to MUI, and then disables
 * itself. Until then it copies the main camera's orthographic size to two optional cameras each
 * frame.
 */
using UnityEngine;

public class ScreenFit : MonoBehaviour {
/// <summary>
/// - 使い方
/// 定数　NOPは外部から設定して本クラスへのアクセス権を切る場合に指定
/// 定数　LAUNCHはDefineSetupの直後にセット
/// DLLのMUIはカメラ位置指定、初期化処理用　回転用の汎用関数が乗職している
/// 定数　INITはセット直後の即時呼出
/// Waitをかけて必要な初期化が終了したら
/// readyセットしておく
/// 
/// </summary>
	
	// - 定数
	public const int MODE_NOP    = 0;
	public const int MODE_LAUNCH = 1;
	public const int MODE_INIT   = 2; 
	public const int MODE_READY  = 3;
	
	// - static変数
	static int mode = MODE_LAUNCH;
	static Vector3[] screenArea = new Vector3[2];
	static string BgName;
	
	// - privete変数
	static int sceneInitCount = 3;		// チョト待ち
	
	// ---
	static Camera cmpCamGUI;
	static Camera cmpCamEFF;	
	// ---
	
	void Start() {
		if (GameObject.Find("CameraGUI") != null) { cmpCamGUI =  GameObject.Find("CameraGUI").GetComponent<Camera> (); }
		if (GameObject.Find("CameraEFF") != null) { cmpCamEFF =  GameObject.Find("CameraEFF").GetComponent<Camera> (); }
	}
	
	// ---
	void Update () { 
		switch(mode) {
		  case MODE_NOP:
			break;
		  case MODE_LAUNCH:
			mode = MODE_INIT;
			MUI.CameraAdjust(screenArea[0], screenArea[1]);
			break;
		  case MODE_INIT:
			if (BgName != string.Empty) {
				MUI.BgAdjustToFullScreen(BgName);
			}
			MUI.CameraAdjust(screenArea[0], screenArea[1]);
			// The post-decrement tests the old value: from 3 the checks see 3, 2, 1, 0, so INIT
			// runs four frames before READY.
			if (sceneInitCount-- <= 0) { 
				mode = MODE_READY; 
			}
			break;
		  case MODE_READY:
			if (BgName != string.Empty) {
				MUI.BgAdjustToFullScreen(BgName);
			}
			// Disabling stops Update, so the orthographic size copy below also stops after this
			// frame. Setup resets mode but does not re-enable the component.
			this.enabled = false;
			break;
		}
		
		if (cmpCamGUI != null) { cmpCamGUI.orthographicSize = Camera.main.orthographicSize; }
		if (cmpCamEFF != null) { cmpCamEFF.orthographicSize = Camera.main.orthographicSize; }
	}
	
	public static void Setup (Vector3 posA, Vector3 posB , string nam) {
		screenArea[0] = posA;
		screenArea[1] = posB;
		mode = MODE_LAUNCH;
		sceneInitCount = 3;
		BgName = nam;
	}
}
