/*
 * Static helpers for sharing to Twitter, opening store and review pages, prompting for reviews,
 * capturing and showing screenshots, recording gameplay video with Everyplay, downloading URLs,
 * and reading or writing files. Awake fills the shared statics (the System object, the screenshot
 * path, the watermark and the review count), so capture and screenshot calls rely on one instance
 * having woken first. A screenshot starts as a MyCapture component added to the System object, and
 * captureTexture and pictureTexture hold the images used by SaveCaptureImage and DispScreenShot.
 * ShareReady stages share text and a URL for the parameterless Share and ShareImage. The review
 * countdown lives in countForReview and is mirrored in PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using System.Text;
using UnityEngine.UI;

// MIO.共通入出力（シェア、レビュー、スクリーンショット、ビデオ記録、ファイルI/O）クラス

public class MIO : MonoBehaviour {

	#region クラス定義
	// 簡単な構造体のシリアライズ用クラス
	public static class Serialize {
		
		/// <summary>
		/// Turns a BinaryFormatter-serializable object into bytes and then Base64, so it fits in a
		/// PlayerPrefs string; Load&lt;T&gt; with the same key reverses it. The type must be marked
		/// serializable or Serialize throws.
		/// </summary>
		public static void Save<T>(string prefKey, T serializableObject) {
			MemoryStream memoryStream = new MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			b.Serialize(memoryStream, serializableObject);
			// Base64 keeps arbitrary bytes as plain text; despite the variable name, the content
			// is not JSON.
			string json = System.Convert.ToBase64String(memoryStream.ToArray());
			PlayerPrefs.SetString(prefKey, json);
		}

		public static T Load<T>(string prefKey) {
			// A missing key yields default(T), which is null for classes and zeroed fields for
			// structs, instead of an exception.
			if(!PlayerPrefs.HasKey(prefKey))
				return default(T);  
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			string json = PlayerPrefs.GetString(prefKey);
			MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(json));
			// The cast throws if the stored object is not a T, for example when the same key was
			// saved with another type.
			T _object = (T)(b.Deserialize(memoryStream));
			return _object;
		}
	}
	#endregion
	#region 共通部

	const string URL_SUPPORT_BBS = "http://www.gamestudio.example/bbs/patio.cgi";

	// レビュー誘導までの残りカウント [回]
	public const int MAX_COUNT_TO_REVIEW = 20;
	/// <summary>
	/// Counts down the calls left before the review dialog shows. Reaching 0 shows the dialog and
	/// resets the count to MAX_COUNT_TO_REVIEW, and -1 means never ask again. Awake replaces this
	/// start value with the saved one.
	/// </summary>
	public static int countForReview = MAX_COUNT_TO_REVIEW;

	/// <summary>
	/// Full path of the PNG written by SaveCaptureImage and deleted by DestroyCaptureImage; it
	/// stays empty until Awake runs.
	/// </summary>
	public static string captureFileName = string.Empty;
	/// <summary>
	/// Texture shown on the signboard by DispScreenShot; DestroyCaptureImage destroys it and sets
	/// it to null together with captureTexture.
	/// </summary>
	public static Texture2D pictureTexture = null;
	/// <summary>
	/// Texture encoded to PNG by SaveCaptureImage; while it is null, saving only logs and returns.
	/// </summary>
	public static Texture2D captureTexture = null;
	/// <summary>
	/// The one on-screen screenshot signboard; DispScreenShot replaces it and DestroyScreenShot
	/// removes it.
	/// </summary>
	public static Signboard scrSignboard = null;
	public static Texture2D waterMark = null;
	/// <summary>
	/// When non-empty, GetDefaultTweet returns this instead of the short store link.
	/// </summary>
	public static string tweetText = string.Empty;

	/// <summary>
	/// Object named System, found in Awake; capture components are attached to it and looked up on
	/// it.
	/// </summary>
	static GameObject objSys = null;
	void Awake() {
		objSys = GameObject.Find("System");
		captureFileName = Application.persistentDataPath + "/screenshot.png";
		// Instantiate makes a copy of the loaded texture, so changes to waterMark leave the asset
		// itself untouched.
		waterMark = Instantiate(Resources.Load("Texture/WaterMark/WaterMark")) as Texture2D;
		// Restores the saved review countdown so it carries over between launches.
		LoadCountForReview();
	}

	// ツイッターリンクの文字列取得
	public static string GetUrlTwitter(string mes) {
		// The message is URL-escaped so spaces, brackets and non-ASCII text survive as the text
		// parameter.
		return "https://twitter.com/intent/tweet?text=" + WWW.EscapeURL(mes);
	}

	/// <summary>
	/// Chooses the review target by platform: the App Store review page on iOS and in the macOS
	/// editor, the support board on Windows players, and on other platforms Google Play or, when
	/// publishSite is AMAZON, an Amazon store chosen by language. For Amazon, flgTop true or an
	/// empty ASIN gives the app page instead of the review form.
	/// </summary>
	public static string GetUrlReview(bool flgTop) {
		if((Application.platform == RuntimePlatform.IPhonePlayer)||(Application.platform == RuntimePlatform.OSXEditor)) {
			return "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=" + Game.appleId + "&mt=8&type=Purple+Software";
		} else if(Application.platform == RuntimePlatform.WindowsPlayer) {
			return URL_SUPPORT_BBS;
		} else {
			if(Game.publishSite != "AMAZON") {
				return "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
			} else {
				string s = string.Empty;
				// Maps the language to the Amazon domain suffix; for example German gives de, and
				// any language not listed falls back to com.
				switch(Localize.language) {
				case SystemLanguage.Japanese: s = "co.jp"; break;
				case SystemLanguage.German: s = "de"; break;
				case SystemLanguage.French: s = "fr"; break;
				case SystemLanguage.Spanish: s = "es"; break;
				case SystemLanguage.Italian: s = "it"; break;
				case SystemLanguage.Portuguese: s = "com.br"; break;
				default: s = "com"; break;
				}
				if((flgTop)||(Game.ASIN == string.Empty))
					return "http://www.amazon." + s + "/gp/mas/dl/android?p=" + Application.bundleIdentifier;
				else
					return "http://www.amazon." + s + "/review/create-review/ref=dp_top_cm_cr_acr_wr_link?ie=UTF8&asin=" + Game.ASIN + "&channel=detail-glance&nodeID=";
			}
		}
	}

	/// <summary>
	/// Uses the same platform split as GetUrlReview but returns a page that lists the developer's
	/// apps. The Amazon branch reuses the language-to-domain mapping and adds showAll to the app
	/// page.
	/// </summary>
	public static string GetUrlGameCatalog() {
		string s = string.Empty;
		switch(Application.platform) {
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.OSXEditor:
			switch(Localize.language){
			case SystemLanguage.Japanese: s = "https://itunes.apple.com/jp/artist/sample-developer/idYOUR_ARTIST_ID&mt=8"; break;
			default: s = "https://itunes.apple.com/artist/sample-developer/idYOUR_ARTIST_ID&mt=8"; break;
			}
			break;
		case RuntimePlatform.WindowsPlayer: s = "http://www.gamestudio.example/index.htm"; break;
		default:
			if(Game.publishSite != "AMAZON") {
				s = "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID"; break;
			} else {
				switch(Localize.language) {
				    case SystemLanguage.Japanese: s = "co.jp"; break;
				    case SystemLanguage.German: s = "de"; break;
				    case SystemLanguage.French: s = "fr"; break;
				    case SystemLanguage.Spanish: s = "es"; break;
				    case SystemLanguage.Italian: s = "it"; break;
				    case SystemLanguage.Portuguese: s = "com.br"; break;
				    default: s = "com"; break;
				}
				s = "http://www.amazon." + s + "/gp/mas/dl/android?p=" + Application.bundleIdentifier + "&showAll=1";
		    break;
			}
		}
		return s;
	}

	// 短いURLの文字列取得
	public static string GetShortUrl() {
		// iOS and the macOS editor get a short App Store link, in a Japanese form when the
		// language is Japanese. Every other platform, Windows included, gets the Google Play short
		// link or, for AMAZON builds, the Amazon app page from GetUrlReview(true).
		if((Application.platform == RuntimePlatform.IPhonePlayer)||(Application.platform == RuntimePlatform.OSXEditor)) {
			if(Localize.language == SystemLanguage.Japanese)	//Japanese
				return "http://links.example/appstore-ja";
			else
				return "http://links.example/appstore";
		} else {
			if(Game.publishSite != "AMAZON") {
				return "http://links.example/googleplay";
			} else {
				return GetUrlReview(true);
			}
		}
	}
	public static string GetDefaultTweet() {
		if(tweetText == string.Empty)
			return GetShortUrl();
		else
			return tweetText;
	}

	// プライバシーポリシー
	public static void PrivacyPolicy() {
		Application.OpenURL("http://www.gamestudio.example/PrivacyPolicy.html");
	}
	public static void GameCatalog() {
		Application.OpenURL(GetUrlGameCatalog());
	}
	/// <summary>
	/// Opens the same short links that GetShortUrl returns on iOS.
	/// </summary>
	public static void AppleStore() {
		if(Localize.language == SystemLanguage.Japanese)	//Japanese
			Application.OpenURL("http://links.example/appstore-ja");
		else
			Application.OpenURL("http://links.example/appstore");
	}
	public static void GooglePlay() {
		Application.OpenURL("http://links.example/googleplay");
	}

	// スクリーンキャプチャ要求
	public static MyCapture TakeScreenShot () {
		//キャプチャ画像は破壊する
		DestroyCaptureImage();

		// The old images and file are cleared first, so no stale capture can be shared. The new
		// MyCapture sits on objSys, which Awake must already have set.
		MyCapture comCapture = objSys.AddComponent<MyCapture>();
		return comCapture;
	}
	// スクリーンキャプチャ付きシェア要求
	public static MyCapture TakeScreenShotWithShare(string txt, string url) {
		//キャプチャ画像は破壊する
		DestroyCaptureImage();

		MyCapture comCapture = objSys.AddComponent<MyCapture>();
		// Along with withShare, the text and URL are staged by ShareReady, so Share or ShareImage
		// can later be called without arguments.
		comCapture.withShare = true;
		ShareReady(txt, url);
		return comCapture;
	}
	/// <summary>
	/// Shares with the short store URL from GetShortUrl.
	/// </summary>
	public static MyCapture TakeScreenShotWithShare(string txt) {
		return TakeScreenShotWithShare(txt, GetShortUrl());
		}
	// スクリーンキャプチャ終了まち
	public static bool EndOfTakeScreenShot () {
		// Completion is read from MyCapture no longer being on objSys, so this also returns true
		// when no capture was ever started.
		if(objSys.GetComponent<MyCapture>()==null) {
			return true;
		} else {
			return false;
		}
	}
	// スクリーンキャプチャを画面内面に表示
	public static void DispScreenShot (Vector3 posA, Vector3 posB, float sx, float sy, bool flgAnm) {
		//スクリーンショット画像は事前に消しておく
		DestroyScreenShot();
		//スクリーンショット設置
		if(MUI.planeMode == MUI.PLANE.XY) {
			// Any earlier signboard is destroyed first. The prefab matches the plane the UI uses,
			// XY or XZ.
			scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
		} else {
			scrSignboard = (Instantiate(Resources.Load("PreFab/Signboard/Signboard_XZ")) as GameObject).GetComponent<Signboard>();
		}
		scrSignboard.name = "DispCapture";
		// A fresh material instance is made, so assigning pictureTexture leaves the shared
		// material asset unchanged.
		Material mtrs = Instantiate(Resources.Load("PreFab/Signboard/DispCapture")) as Material;
		mtrs.mainTexture = pictureTexture;
		scrSignboard.SetMaterial(mtrs);
		scrSignboard.Init(posA);												//開始位置移動
		// A size of zero or less skips fitting on that axis and keeps the prefab's own scale.
		if(0<sx)
			scrSignboard.SetScaleFitX(sx);										//XY:X幅指定
		if(0<sy)
			scrSignboard.SetScaleFitY(sy);										//XY:Y幅指定
		scrSignboard.AddFadeIn(0f, 0.5f);											//フェードイン
		scrSignboard.AddMove(0f, 1f, posB);										//終了位置移動
		if(MUI.planeMode == MUI.PLANE.XY) {
			// Random.Range with ints excludes the upper bound, so the first angle is 180 to 539
			// degrees and the small shake angle is 350 to 369. XY mode turns around Z and XZ mode
			// around Y.
			scrSignboard.AddRotate(0f, 0f, new Vector3(0f, 0f, 360 + Random.Range(-180, 180)));	//回転
			scrSignboard.AddRotate(0.1f, 0.9f, new Vector3(0f, 0f, 360 + Random.Range(-10, 10)));	//回転（微震動）
		} else {
			scrSignboard.AddRotate(0f, 0f, new Vector3(0f, 360 + Random.Range(-180, 180), 0f));	//回転
			scrSignboard.AddRotate(0.1f, 0.9f, new Vector3(0f, 360 + Random.Range(-10, 10), 0f));	//回転（微震動）
		}
		scrSignboard.AddSound(0.5f, Sound.SE.DISP_CAPTURE);						//効果音
		scrSignboard.AddPeriod(0.99f);										//Destroy
		// With flgAnm, two zoom steps (to 1.025 and back to 1) follow the Loop label, and AddLoop
		// jumps back to that label with -1 passed as its count.
		if(flgAnm) {
			scrSignboard.AddLabel(1f, "Loop");									//擬似ループ区間開始点
			scrSignboard.AddZoom(1f, 1f, 1.025f);								//周期
			scrSignboard.AddZoom(2f, 1f, 1f);										//周期
			scrSignboard.AddLoop(3f, "Loop", -1);								//ループ命令
		}
	}

	// スクリーンキャプチャ画像をファイルとして保存
	public static void SaveCaptureImage () {
		if(captureTexture == null) {
			print("Not Screen Captured!");
			return;
		}
		// EncodeToPNG needs a readable texture, and File.WriteAllBytes replaces any earlier
		// screenshot at the same path.
		byte[] bytes = captureTexture.EncodeToPNG();
		File.WriteAllBytes(captureFileName, bytes);
		print("Make screenshot file to : " + captureFileName);
	}

	// スクリーンキャプチャ画像の破壊
	public static void DestroyCaptureImage() {
		Destroy(pictureTexture);
		Destroy(captureTexture);
		pictureTexture = null;
		captureTexture = null;
		// File.Delete does not throw when the file is absent, so this also runs before any capture
		// exists.
		File.Delete(captureFileName);
	}
	
	// 表示中のスクリーンキャプチャを破棄
	public static void DestroyScreenShot() {
		if(scrSignboard != null) {
			Destroy(scrSignboard.gameObject);
		}
		// Set to null even when already gone, so DispScreenShot and later calls see no signboard.
		scrSignboard = null;
	}
	#region ツイッター用

	// シェア要求
	public static void ShareReady(string txt, string url) {
		// Stores the text and URL for the parameterless Share and ShareImage; a later call
		// overwrites them.
		shareText = txt;
		shareUrl  = url;
	}

	// シェア実行（Tweet）
	static string shareText = string.Empty;
	static string shareUrl  = string.Empty;
	public static void Share () {
		Share(shareText, shareUrl);
	}
	public static void Share (string txt, string url) {
		// The URL is added in brackets; for example, txt "Score 10" and url "u" tweet as "Score
		// 10(u)" after escaping.
		Application.OpenURL(GetUrlTwitter(txt + "(" + url + ")"));
		print("Share [" + txt + "] " + url);
		// The button named Share is made clickable again after each share.
		EnableShareButton();
	}

	// シェア実行（Tweet：画像付き）
	public static void ShareImage () {
		ShareImage (shareText, shareUrl);
	}
	/// <summary>
	/// Saves the capture first. If the PNG exists, the tweet text is txt/url; otherwise it falls
	/// back to Share's bracket format. Only the text goes into the intent URL.
	/// </summary>
	public static void ShareImage (string txt, string url) {
		SaveCaptureImage();
		// This path is the same as captureFileName once Awake has run.
		if(File.Exists(Application.persistentDataPath + "/screenshot.png")) {
			Application.OpenURL(GetUrlTwitter(txt + "/" + url));
			print("Share [" + txt + "] " + url + " / " + Application.persistentDataPath + "/screenshot.png");
		} else {
			Share(txt, url);
		}
		EnableShareButton();
	}

	/// <summary>
	/// A missing object or Button just ends the call, so scenes without a Share button are
	/// unaffected.
	/// </summary>
	static void EnableShareButton() {
		GameObject obj = GameObject.Find("Share");
		if(obj == null) return;
		Button btn = obj.GetComponent<Button>();
		if(btn == null) return;
		btn.interactable = true;
	}

	#endregion
	#region レビュー

	// レビュー誘導ダイアログ表示
	public static void DispReviewDialog(bool flgFrc) {
		//残回数ダウン
		if(flgFrc == false) {
			// Unless forced, a count of 0 or more drops by one and is saved, while -1 stays -1.
			// Only the step that reaches 0 shows the dialog: 1 becomes 0 and shows it, 5 becomes 4
			// and returns, and -1 returns.
			if(0 <= countForReview)
				SaveCountForReview(countForReview - 1);
			//恒久的に誘わない設定なら終了
			if(countForReview != 0)
				return;
		}
		//ダイアログ表示
		MUI.DialogSetupReview(true);
		// Reset after showing, so the next prompt needs MAX_COUNT_TO_REVIEW more calls unless the
		// answer changes the count.
		SaveCountForReview(MAX_COUNT_TO_REVIEW);					//リセット
	}

	/// <summary>
	/// Reads the review dialog result. Cancel or button 0 restart the countdown, and buttons 1 and
	/// 2 store -1 so DispReviewDialog never prompts again; button 1 also opens the review page. Any
	/// other result does nothing.
	/// </summary>
	public static void ReviewInSwitch() {
		switch(MUI.DialogUpdate()) {
		case "ScreenCancel": 
		case "0":
			SaveCountForReview(MAX_COUNT_TO_REVIEW);					//リセット
			Sound.Play(Sound.SE.CANCEL);
			break;
		case "1":
			SaveCountForReview(-1);										//今後誘わない：-1
			Review();
			break;
		case "2":
			SaveCountForReview(-1);										//今後誘わない：-1
			Sound.Play(Sound.SE.CANCEL);
			break;
		}
	}
	public static void LoadCountForReview() {
		// Falls back to MAX_COUNT_TO_REVIEW when nothing has been saved.
		countForReview = PlayerPrefs.GetInt("CountForReview", MAX_COUNT_TO_REVIEW);
		Dbg.AddLog("REVIEW", countForReview.ToString());
		print("REVIEW = " + countForReview.ToString());
	}
	public static void SaveCountForReview(int cnt) {
		countForReview = cnt;
		PlayerPrefs.SetInt("CountForReview", countForReview);
		// Written to disk at once, so the count is kept even if the app quits abruptly.
		PlayerPrefs.Save();
		Dbg.AddLog("REVIEW", countForReview.ToString());
	}
	// レビュー表示
	public static void Review () {
		Application.OpenURL(GetUrlReview(false));
	}
	#endregion

	// ゲームを終了する確認メッセージを出す
	public static void ToSystemMenu() {
		Game.quitButton.Push();
		Sound.Play(Sound.SE.PAUSE);
		MUI.DialogSetup ("SystemMenu", Localize.GetText("QuitMenu"), "MyDialog", new string[] {
			"{Yes",
			"{No(120)|"
		});
	}
	//ソフトハウスメニュー
	public static void ToMoaisoftMenu(bool flgHlp) {
		Game.galbenorButton.Push();
		Sound.Play(Sound.SE.PAUSE);
		// flgHlp adds Back, Help and a separator before the three link entries; the title shows
		// the app name and version.
		if(flgHlp){
			MUI.DialogSetup ("MoaisoftMenu", Localize.GetText("AppTitle") + " ver " + Game.version, "MyDialog", new string[] {
				"{Back",
				"{Help(120)|",
				"-",
				"@MoaisoftReview",
				"@PrivacyPolicy",
				"@MoaisoftCatalog(120)|"
			});
		} else {
			MUI.DialogSetup ("MoaisoftMenu", Localize.GetText("AppTitle") + " ver " + Game.version, "MyDialog", new string[] {
				"@MoaisoftReview",
				"@PrivacyPolicy",
				"@MoaisoftCatalog(120)|"
			});
		}
	}

	#endregion
	#region ビデオキャプチャ（シェア）

	// フェイスカメラ状況
	public enum FACECAM : int {
		/// <summary>
		/// The order matters: VideoInSwitch casts the cycle button's index straight to this enum,
		/// so indexes 0 to 3 must line up with these members.
		/// </summary>
		NOT_USE,			// 未使用
		USE_WITHOUT_PREVIEW,	// プレビューなし
		USE_WITH_PREVIEW,		// プレビューあり
		USE_AUDIO_ONLY		// 音声のみ
	}
	/// <summary>
	/// Current face camera mode; it is set back to NOT_USE whenever recording is switched off.
	/// </summary>
	public static FACECAM useFaceCamera = FACECAM.NOT_USE;
	/// <summary>
	/// Set from the record toggle; VideoRecordStart does nothing while it is false.
	/// </summary>
	public static bool recordPlayVideo = false;
	/// <summary>
	/// True only after VideoRecordEnd has stopped an active recording; VideoRecordStart clears it.
	/// </summary>
	public static bool haveVideo = false;

	// フェイスカメラ表示位置
	public static SpriteAlignment faceCameraAlignment = SpriteAlignment.TopRight;
	public static Button btnFaceCamera = null;		// フェイスカメラ設定ボタン
	public static MyButtonCycle btcFaceCamera = null;	// フェイスカメラ設定ボタン
	public static Toggle tglRecordPlayVideo = null;	// 動画記録のスイッチ

	// ビデオキャプチャ用ボタンの操作
	public static void VideoInSwitch() {
		switch(MUI.scrDialog.GetPushButton ()) {
		case "ScreenCancel": 	// 画面外キャンセル
		case "EveryplayBack": 	// バック
			Sound.Play(Sound.SE.CANCEL);
			MUI.DialogClose();
			break;
		case "EveryplayVideo": 	// ビデオ
			Everyplay.Show();
			break;
		case "EveryplayFaceCamera": // フェイスカメラ
			// The cycle button moves on first and its index becomes the mode, so the switch below
			// applies the mode just chosen.
			btcFaceCamera.SelectNext();
			useFaceCamera = (FACECAM)btcFaceCamera.index;
			switch(useFaceCamera) {
			// NOT_USE also disables the face camera button and stops any session.
			case FACECAM.NOT_USE:
				if((btcFaceCamera != null)&&(btnFaceCamera != null)) {
					btcFaceCamera.SelectItem(0);
					btnFaceCamera.interactable = false;
				}
				useFaceCamera = FACECAM.NOT_USE;
				Everyplay.FaceCamStopSession();
				break;
			// Asks for permission if it is missing, sets video with a hidden preview, and starts a
			// session only if none is running.
			case FACECAM.USE_WITHOUT_PREVIEW:
				if(!Everyplay.FaceCamIsRecordingPermissionGranted()) {
					Everyplay.FaceCamRequestRecordingPermission();
				}
				Everyplay.FaceCamSetAudioOnly(false);
				Everyplay.FaceCamSetPreviewVisible(false);
				if(!Everyplay.FaceCamIsSessionRunning()) {
					Everyplay.FaceCamStartSession();
				}
				break;
			// The running session is stopped first, and a new one starts after the preview origin
			// and visibility are set.
			case FACECAM.USE_WITH_PREVIEW:
				Everyplay.FaceCamStopSession();
				VideoSetFaceCamPreviewOrigin(faceCameraAlignment);
				Everyplay.FaceCamSetPreviewVisible(true);
				if(!Everyplay.FaceCamIsSessionRunning()) {
					Everyplay.FaceCamStartSession();
				}
				break;
			case FACECAM.USE_AUDIO_ONLY:
				Everyplay.FaceCamStopSession();
				Everyplay.FaceCamSetAudioOnly(true);
				Everyplay.FaceCamSetPreviewVisible(false);
				if(!Everyplay.FaceCamIsSessionRunning()) {
					Everyplay.FaceCamStartSession();
				}
				break;
			}
			Sound.Play(Sound.SE.CLICK);
			break;
		// Turning recording on asks for permission if needed. Turning it off puts the face camera
		// back to NOT_USE and disables its button.
		case "EveryplayRec":		// 記録スイッチ
			recordPlayVideo = tglRecordPlayVideo.isOn;
			Sound.Play(Sound.SE.CLICK);
			if(recordPlayVideo) {
				if(!Everyplay.FaceCamIsRecordingPermissionGranted()) {
					Everyplay.FaceCamRequestRecordingPermission();
				}
			} else {
				if((btcFaceCamera != null)&&(btnFaceCamera != null)) {
					btcFaceCamera.SelectItem(0);
					btnFaceCamera.interactable = false;
					Everyplay.FaceCamStopSession();
				}
				useFaceCamera = FACECAM.NOT_USE;
			}
			break;
		}
		//FaceCamera設定変更不可の場合は使用可にする
		if((!btnFaceCamera.interactable)&&(recordPlayVideo == true)) {
			if(Everyplay.FaceCamIsRecordingPermissionGranted()) {
				btnFaceCamera.interactable = true;
			}
			btnFaceCamera.interactable = true;
		}
	}

	// ビデオ記録開始
	public static void VideoRecordStart() {
		// haveVideo is cleared before the early return, so a run without recording never reports a
		// video.
		haveVideo = false;
		if(!recordPlayVideo)
			return;
		// The preview is visible only for USE_WITH_PREVIEW, and a session starts only if none is
		// running.
		if(useFaceCamera != FACECAM.NOT_USE) {
			Everyplay.FaceCamSetPreviewVisible((useFaceCamera == FACECAM.USE_WITH_PREVIEW) ? true : false);
			if(!Everyplay.FaceCamIsSessionRunning()) {
				Everyplay.FaceCamStartSession();
			}
		}
		Everyplay.StartRecording();
	}

	// ビデオ記録終了
	public static void VideoRecordEnd() {
		// Does nothing unless Everyplay is recording, so haveVideo stays false when recording
		// never started.
		if(!Everyplay.IsRecording())
			return;
		Everyplay.FaceCamStopSession();
		Everyplay.StopRecording();
		haveVideo = true;
	}
	#region フェイスカメラ表示位置設定

	// ビデオカメラ設定メニュー用
	public static void VideoSetFaceCamPreviewOrigin(SpriteAlignment alg) {
		// Preview placement is applied only on iOS players; other platforms return at once.
		if(Application.platform != RuntimePlatform.IPhonePlayer)
			return;	// iOSでない場合へのエラー対応
		// Each alignment picks a corner origin and, for centred positions, shifts the preview by
		// half the screen size. For example, TopCenter on a screen 1080 wide uses the top-left
		// origin and X 540.
		switch(alg) {
		case SpriteAlignment.TopLeft:		// X:左 Y:_
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
			break;
		case SpriteAlignment.TopCenter:		// X:_ Y:Top
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
			Everyplay.FaceCamSetPreviewPositionX(Screen.width / 2);
			break;
		case SpriteAlignment.TopRight:		// X:右 Y:Top
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
			break;
		case SpriteAlignment.LeftCenter:	// X:左 Y:中
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopLeft);
			Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
			break;
		// Center sets only the X and Y positions and keeps whatever origin was set before.
		case SpriteAlignment.Center:		// X:中 Y:中
			Everyplay.FaceCamSetPreviewPositionX(Screen.width / 2);
			Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
			break;
		case SpriteAlignment.RightCenter:	// X:右 Y:中
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.TopRight);
			Everyplay.FaceCamSetPreviewPositionY(Screen.height / 2);
			break;
		case SpriteAlignment.BottomLeft:		// X:左 Y:Bottom
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomLeft);
			break;
		case SpriteAlignment.BottomCenter:	// X:中 Y:Bottom
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomLeft);
			Everyplay.FaceCamSetPreviewPositionX(Screen.width / 2);
			break;
		case SpriteAlignment.BottomRight:	// X:右 Y:Bottom
			Everyplay.FaceCamSetPreviewOrigin(Everyplay.FaceCamPreviewOrigin.BottomRight);
			break;
		}
		// Runs for every alignment, including those not listed in the switch.
		Everyplay.FaceCamSetPreviewScaleRetina(false);
	}
	#endregion
	// ビデオ記録初期化
	public static void VideoSetDefaultMetadata() {
		// Tags recordings with the localized app title.
		Everyplay.SetMetadata("gamename", Localize.GetText("AppTitle"));
	}
	#endregion

	// URLの文字列をダウンロードする
	// url：取得したいアドレス
	public static WWW Download(string url) {
		// Blocks in a loop until the request reports isDone, then returns it; the returned WWW
		// holds either the bytes or the error.
		WWW MyDown = new WWW(url);
		while(true) {
			if(MyDown.isDone)	break;	// 失敗したときはprogressが1にならない
		}
		return MyDown;
	}
	// URLをダウンロードしてUnityの内部管理領域にファイルとして保存
	// StreamingAssets内はPC実行可だがiOS等で実行はできない
	// Application.persistentDataPath：OSの保存領域
	// url：取得したいアドレス fileName：保存したいファイル名、保存先（出力対象：フォルダも必要なら含む）
	public static WWW DownloadSave(string url, string fileName) {
		// Writes whatever bytes the finished request holds to fileName, replacing any existing
		// file.
		WWW MyDown = MIO.Download(url);
		MIO.FileSaveBinary(fileName, MyDown.bytes);
		return MyDown;
	}
	// URLの客錠をダウンロードしてTextureにする
	// url：取得したい画像のアドレス	tex：読み込み先のTexture
	public static WWW DownloadToTexture(string url, out Texture2D tex) {
		// The 256x256 texture is a placeholder; LoadImageIntoTexture resizes it to match the
		// downloaded image.
		tex = new Texture2D(256, 256);
		WWW MyDown = Download(url);
		MyDown.LoadImageIntoTexture(tex);
		return MyDown;
	}

	// 共通ファイルI/O
	// ファイルを絶対パスでbyte型データのバイナリファイルとして読み込む
	public static byte[] FileLoadBinary(string fileName) {
		// FileMode.Open throws if the file is missing. The whole file is read in one call, with
		// its length cast to int.
		FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		BinaryReader MyFile = new BinaryReader(fs);
		fs.Seek (0, System.IO.SeekOrigin.Begin);
		byte[] buf = MyFile.ReadBytes((int)fs.Length);
		MyFile.Close();
		fs.Close();
		return buf;
	}

	// ファイルを絶対パスでbyte型データのバイナリファイルとして保存する
	public static void FileSaveBinary(string fileName, byte[] dat) {
		// FileMode.Create makes the file or truncates an existing one, so old contents are
		// replaced.
		FileStream fs = new FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		BinaryWriter MyFile = new BinaryWriter(fs);
		MyFile.Write(dat);
		MyFile.Close();
		fs.Close();
	}

	// ファイルを絶対パスでテキストファイルとして読み込む
	public static string FileLoadText(string fileName) {
		// StreamReader decodes as UTF-8 unless a byte order mark says otherwise; closing the
		// reader also closes fs.
		FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
		StreamReader MyFile = new StreamReader(fs);
		string txt = MyFile.ReadToEnd();
		MyFile.Close();
		return txt;
	}

	// ファイルを絶対パスでテキストファイルとして保存する
	public static void FileSaveText(string fileName, string txt) {
		// false means overwrite, not append, and StreamWriter writes UTF-8 by default.
		StreamWriter MyFile = new StreamWriter(fileName,false);
		MyFile.Write(txt);
		MyFile.Close();
	}

	// CSVファイルを読み込む
	public static string[] OpenReadToken(string FileName, int Ofst, bool FlgWcm, bool FlgWbl){
		// ロード
		string[] FileConts;
		char[] splitChars ={'\r','\n'};	// 分割リスト（文字列）
		string STmpF;
		STmpF = FileLoadText(FileName);
		// CRLF is turned into LF before splitting on CR or LF, so each line ending makes one
		// break. For example, "a\r\nb\n" gives "a", "b" and a trailing empty string. Blank lines
		// stay as empty entries, and a missing file throws in FileLoadText.
		FileConts = STmpF.Replace("\r\n", "\n").Split(splitChars);//文字列名.Split que conserta a string em varios pedacos se achar o delimitador
		return FileConts;
	}

	// byte[]配列をfloat型[]配列に変換
	public static float[] ConvertBytesToFloats(byte[] bt)
	{
	    // Integer division drops leftover bytes: 10 bytes give 2 floats and the last 2 bytes are
	    // ignored. BitConverter uses the machine's byte order.
	    float[] result = new float[bt.Length / sizeof(float)];
	 
	    for (int index = 0; index < result.Length; index++)
	        result[index] = System.BitConverter.ToSingle(bt, index * 4);
	 
	    return result;
	}

	// float型[]配列をbyte[]配列に変換
	public static byte[] ConvertFloatsToBytes(float[] fl)
	{
	    // Each float takes 4 bytes starting at index*4, so the third float fills bytes 8 to 11.
	    // The byte order follows the machine, matching ConvertBytesToFloats.
	    byte[] result = new byte[fl.Length * sizeof(float)];
	 
	    for (int index = 0; index < fl.Length; index++) {
	    	var tmp = System.BitConverter.GetBytes(fl[index]);
	        result[index * 4    ] = tmp[0];
	        result[index * 4 + 1] = tmp[1];
	        result[index * 4 + 2] = tmp[2];
	        result[index * 4 + 3] = tmp[3];
	    }
	    return result;
	}

}
