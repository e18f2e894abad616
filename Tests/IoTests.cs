/*
 * Exercises the MIO input-output helpers and several small utility classes. Calls that would open
 * a browser are read back as "OpenURL" lines in the captured output. The platform, store site and
 * language are switched to select each URL, and a finally block puts the static settings back.
 * Other tests cover screenshot capture and display, text and binary file round trips, downloads,
 * serialized preferences, text conversion, array and math helpers, child lookups, the refused
 * social sign-in and ad events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class IoTests : LibraryTest {
	/// <summary>
	/// Marked Serializable for the round trip through MIO.Serialize.
	/// </summary>
	[Serializable]
	public class Record {
		public int score;
		public string name;
	}

	/// <summary>
	/// Keeps test files under the persistent data folder.
	/// </summary>
	static string Temp(string name) {
		return Path.Combine(Application.persistentDataPath, name);
	}

	[Fact]
	public void LinksOpenForShareReviewAndStores() {
		// All six calls run inside one Output capture, and each must print its own OpenURL line.
		// The newline at the end of each expected string keeps a URL from matching as the prefix
		// of a longer one.
		string o = Output(() => {
			MIO.Share("Hi there", "http://a.example");
			MIO.Review();
			MIO.GameCatalog();
			MIO.PrivacyPolicy();
			MIO.AppleStore();
			MIO.GooglePlay();
		});
		// The share text and the link are URL-encoded into one query value, with the link in
		// parentheses after the text.
		Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=Hi+there(http%3A%2F%2Fa.example)\n", o);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.gamestudio.blockrescue\n", o);
		Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID\n", o);
		Assert.Contains("OpenURL http://www.gamestudio.example/PrivacyPolicy.html\n", o);
		Assert.Contains("OpenURL http://links.example/appstore\n", o);
		Assert.Contains("OpenURL http://links.example/googleplay\n", o);
	}

	[Fact]
	public void UrlsFollowThePlatformTheStoreAndTheLanguage() {
		// Each platform gives its own review, catalog and short URL. The iPhone review URL is only
		// checked up to its first "&".
		Application.platform = RuntimePlatform.IPhonePlayer;
		Assert.StartsWith("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=000000000&", MIO.GetUrlReview(false));
		Assert.Equal("https://itunes.apple.com/artist/sample-developer/idYOUR_ARTIST_ID&mt=8", MIO.GetUrlGameCatalog());
		Assert.Equal("http://links.example/appstore", MIO.GetShortUrl());
		Application.platform = RuntimePlatform.WindowsPlayer;
		Assert.Equal("http://www.gamestudio.example/bbs/patio.cgi", MIO.GetUrlReview(false));
		Assert.Equal("http://www.gamestudio.example/index.htm", MIO.GetUrlGameCatalog());
		Application.platform = RuntimePlatform.Android;
		// publishSite and ASIN are static, so finally resets them even when an assertion throws.
		Game.publishSite = "AMAZON";
		try {
			Assert.Equal("http://www.amazon.com/gp/mas/dl/android?p=com.gamestudio.blockrescue", MIO.GetShortUrl());
			Game.ASIN = "B000TEST";
			Assert.Contains("amazon.com/review/create-review/", MIO.GetUrlReview(false));
			Assert.Contains("asin=B000TEST&", MIO.GetUrlReview(false));
			// Under Japanese the store links change to the Japanese host. With an editor platform,
			// the short link and artist path also take their Japanese forms.
			PlayerPrefs.SetString("Language", "Japanese");
			Localize.LoadLanguageFile(true);
			Assert.Equal("http://www.amazon.co.jp/gp/mas/dl/android?p=com.gamestudio.blockrescue&showAll=1", MIO.GetUrlGameCatalog());
			Assert.StartsWith("http://www.amazon.co.jp/gp/mas/dl/android?p=", MIO.GetUrlReview(true));
			Application.platform = RuntimePlatform.OSXEditor;
			Assert.Equal("http://links.example/appstore-ja", MIO.GetShortUrl());
			Assert.Contains("/jp/artist/", MIO.GetUrlGameCatalog());
		}
		finally {
			Game.publishSite = "GOOGLE";
			Game.ASIN = string.Empty;
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
		// With an empty tweetText the default tweet is the short link. A text that has been set is
		// used as it is, and it is cleared afterwards.
		Assert.Equal("http://links.example/googleplay", MIO.GetDefaultTweet());
		MIO.tweetText = "Play it";
		Assert.Equal("Play it", MIO.GetDefaultTweet());
		MIO.tweetText = string.Empty;
	}

	[Fact]
	public void ScreenshotIsCapturedWithTheWaterMarkSavedSharedAndShown() {
		// The capture is only finished after one frame has run. The output check shows that pixels
		// were not read before the frame was drawn.
		MIO.TakeScreenShot();
		Assert.False(MIO.EndOfTakeScreenShot());
		Assert.DoesNotContain("ReadPixels before the frame is drawn", Output(() => Run(1)));
		Assert.True(MIO.EndOfTakeScreenShot());
		// Pixel (639,0) is black in the picture but white in the capture, while (600,100) is black
		// in both, so the water mark appears only in captureTexture.
		Assert.Equal(new Color(0f, 0f, 0f, 1f), MIO.pictureTexture.GetPixel(639, 0));
		Assert.Equal(Color.white, MIO.captureTexture.GetPixel(639, 0));
		Assert.Equal(new Color(0f, 0f, 0f, 1f), MIO.captureTexture.GetPixel(600, 100));
		// The saved PNG keeps the 640 pixel width and the white mark at (630,10).
		MIO.SaveCaptureImage();
		Texture2D png = new Texture2D(2, 2);
		png.LoadImage(File.ReadAllBytes(MIO.captureFileName));
		Assert.Equal(640, png.width);
		Assert.Equal(Color.white, png.GetPixel(630, 10));
		// The picture goes on a signboard that moves from viewport (0.5,0.5) to (0.2,0.8) at depth
		// 10, prints its sound, and ends at that point after 70 frames.
		MIO.DispScreenShot(new Vector3(0.5f, 0.5f, 10f), new Vector3(0.2f, 0.8f, 10f), 0.5f, 0f, true);
		Signboard sign = GameObject.Find("DispCapture").GetComponent<Signboard>();
		Assert.Same(MIO.pictureTexture, sign.GetComponent<Renderer>().material.mainTexture);
		Assert.Contains("Play DispCapture", Output(() => Run(70)));
		Near(Camera.main.ViewportToWorldPoint(new Vector3(0.2f, 0.8f, 10f)), sign.transform.position);
		// One frame after the two destroy calls, the signboard is gone and the saved file is
		// deleted.
		MIO.DestroyScreenShot();
		MIO.DestroyCaptureImage();
		Run(1);
		Assert.Null(GameObject.Find("DispCapture"));
		Assert.False(File.Exists(MIO.captureFileName));
		// Sharing with a screenshot opens the tweet after one frame, with the text and the default
		// link joined by an encoded slash, and writes the capture file again.
		MIO.TakeScreenShotWithShare("Look");
		Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=Look%2Fhttp%3A%2F%2Flinks.example%2Fgoogleplay", Output(() => Run(1)));
		Assert.True(File.Exists(MIO.captureFileName));
	}

	[Fact]
	public void FilesAreWrittenAndReadValuesKeptInPreferencesAndDownloaded() {
		// The text keeps its CRLF through the round trip, and OpenReadToken splits it into "one"
		// and "two".
		MIO.FileSaveText(Temp("a.txt"), "one\r\ntwo");
		Assert.Equal("one\r\ntwo", MIO.FileLoadText(Temp("a.txt")));
		Assert.Equal(new[] { "one", "two" }, MIO.OpenReadToken(Temp("a.txt"), 0, false, false));
		// Three floats make 12 bytes, four each, and convert back to equal values.
		float[] values = { 1.5f, -2f, 3.25f };
		MIO.FileSaveBinary(Temp("a.bin"), MIO.ConvertFloatsToBytes(values));
		Assert.Equal(12, MIO.FileLoadBinary(Temp("a.bin")).Length);
		Assert.Equal(values, MIO.ConvertBytesToFloats(MIO.FileLoadBinary(Temp("a.bin"))));
		// DownloadSave copies the file behind the file URI to b.bin byte for byte, with no error.
		WWW down = MIO.DownloadSave(new Uri(Temp("a.bin")).AbsoluteUri, Temp("b.bin"));
		Assert.Null(down.error);
		Assert.Equal(File.ReadAllBytes(Temp("a.bin")), File.ReadAllBytes(Temp("b.bin")));
		Texture2D tex;
		// DownloadToTexture decodes the water mark image, which is 16 pixels wide, into tex.
		MIO.DownloadToTexture(new Uri(Path.Combine(Resources.folder, "Texture/WaterMark/WaterMark.png")).AbsoluteUri, out tex);
		Assert.Equal(16, tex.width);
		// The download of a missing file runs on a task with a five second limit, so a download
		// that never finished fails the test instead of hanging it. It must end with an error set.
		System.Threading.Tasks.Task<WWW> missing = System.Threading.Tasks.Task.Run(() => MIO.Download(new Uri(Temp("missing.bin")).AbsoluteUri));
		Assert.True(missing.Wait(5000));
		Assert.NotNull(missing.Result.error);
	}

	[Fact]
	public void SerializedValuesRoundTripAndAMissingOneGivesTheDefault() {
		// A saved record reads back with both fields. A missing key gives null for a class and 0
		// for an int.
		MIO.Serialize.Save("Record", new Record { score = 120, name = "Aya" });
		PlayerPrefs.Save();
		Application.persistentDataPath = Application.persistentDataPath;
		Record back = MIO.Serialize.Load<Record>("Record");
		Assert.Equal(120, back.score);
		Assert.Equal("Aya", back.name);
		Assert.Null(MIO.Serialize.Load<Record>("NoRecord"));
		Assert.Equal(0, MIO.Serialize.Load<int>("NoNumber"));
	}

	[Fact]
	public void PreferencesKeepBoolsAndTimes() {
		// Prefs_GetBool gives its default until a value is set. A stored time reads back exactly,
		// but a stored string that does not parse as a time gives the default.
		Assert.True(MySys.Prefs_GetBool("Flag", true));
		MySys.Prefs_SetBool("Flag", false);
		Assert.False(MySys.Prefs_GetBool("Flag", true));
		DateTime when = new DateTime(2026, 12, 10, 17, 30, 5);
		MySys.Prefs_SetTime("When", when);
		Assert.Equal(when, MySys.Prefs_GetTime("When", DateTime.MinValue));
		PlayerPrefs.SetString("When", "not a time");
		Assert.Equal(DateTime.MinValue, MySys.Prefs_GetTime("When", DateTime.MinValue));
	}

	[Fact]
	public void TextHelpersConvertKanaWidthParenthesesAndTimes() {
		// Half-width kana with voicing marks become single full-width kana. Full-width letters,
		// digits, space and signs become ASCII.
		Assert.Equal("ガギアヴッー", MyText.ConvertToZenkakuKana("ｶﾞｷﾞｱｳﾞｯｰ"));
		Assert.Equal("ABC 123:-xyz", MyText.ConvertToHankaku("ＡＢＣ　１２３：－ｘｙｚ"));
		// GetInParenthesis takes the last bracketed part and gives an empty string when there is
		// no "(" before the ")".
		Assert.Equal("120", MyText.GetInParenthesis("No(120)"));
		Assert.Equal("b", MyText.GetInParenthesis("(a)(b)"));
		Assert.Equal(string.Empty, MyText.GetInParenthesis("No"));
		Assert.Equal(string.Empty, MyText.GetInParenthesis("No)"));
		// 3725.5 seconds is 1 h 2 min 5.5 s, and 90061 seconds is 1 day 1 h 1 min 1 s.
		Assert.Equal("01:02:05.5", MyText.GetTimeString(3725.5f));
		Assert.Equal("01 01:01:01.0", MyText.GetDateString(90061f));
	}

	[Fact]
	public void ArraysGrowAndMathGivesAnglesCrossingsCardsOrdersAndLevels() {
		// StrAdd on null gives a one-element array, and StrIns with index 5 on a two-element array
		// appends the value.
		Assert.Equal(new[] { "a" }, MyArray.StrAdd(null, "a"));
		Assert.Equal(new[] { "a", "b", "c" }, MyArray.StrIns(new[] { "a", "c" }, "b", 1));
		Assert.Equal(new[] { "a", "c", "d" }, MyArray.StrIns(new[] { "a", "c" }, "d", 5));
		Assert.Equal(new[] { 1, 2 }, MyArray.IntAdd(new[] { 1 }, 2));
		Assert.Equal(new[] { 0, 1, 2 }, MyArray.IntIns(new[] { 1, 2 }, 0, 0));
		Assert.Equal(180f, Mathm.GetAngle(new Vector2(0, 0), new Vector2(0, 1)), 3);
		// Five distinct cards are drawn from 1 to 7.
		int[] cards = Mathm.GetRandomCard(1, 7, 5);
		Assert.Equal(5, cards.Distinct().Count(c => 1 <= c && c <= 7));
		// The sort helpers return indices, not values. For {3,1,2}, ascending order visits indices
		// 1, 2, 0 and descending order visits 0, 2, 1.
		Assert.Equal(new[] { 1, 2, 0 }, Mathm.SortAscending(new[] { 3, 1, 2 }));
		Assert.Equal(new[] { 0, 2, 1 }, Mathm.SortDecending(new[] { 3, 1, 2 }));
	}

	[Fact]
	public void SegmentsCrossOnlyWhenEachSplitsTheOtherAndLevelTablesGrowWithinBounds() {
		// The square's diagonals cross. Lines that would only meet at (1,1), outside the second
		// segment, do not count, and neither do parallel segments.
		Assert.True(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		Assert.False(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(1, 1), new Vector2(2, 0), new Vector2(3, -1)));
		Assert.False(Mathm.CheckCrossingOver(new Vector2(0, 0), new Vector2(2, 0), new Vector2(0, 1), new Vector2(2, 1)));
		// CheckPointLine gives 1 for (0,1), which lies left of the line from (0,0) to (1,0), and 0
		// for (5,0), which lies on it.
		Assert.Equal(1, Mathm.CheckPointLine(new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1)));
		Assert.Equal(0, Mathm.CheckPointLine(new Vector2(0, 0), new Vector2(1, 0), new Vector2(5, 0)));
		Near(new Vector2(1, 1), Mathm.GetCrossPoint(new Vector2(0, 0), new Vector2(2, 2), new Vector2(0, 2), new Vector2(2, 0)));
		// In each expected table the values start at the second argument and never go above the
		// third.
		Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 4 }, Mathm.MakeLevelTable(7, 1, 4, 1, 2, 100, 1f));
		Assert.Equal(new[] { 1, 3, 3 }, Mathm.MakeLevelTable(3, 1, 3, 1, 1, 1, 1.5f));
		Assert.Equal(new[] { 1f, 2f, 4f, 5f }, Mathm.MakeLevelTable(4, 1f, 5f, 1f, 1, 2, 1.0f + 1f / 3f));
	}

	[Fact]
	public void ChildrenAreFoundByNameOrPartAndTogglesSet() {
		GameObject root = Scene.Obj("Root", null);
		GameObject a = Scene.Obj("ItemA", root.transform, typeof(UnityEngine.UI.Toggle));
		GameObject b = Scene.Obj("ItemB", root.transform, typeof(UnityEngine.UI.Toggle));
		GameObject deep = Scene.Obj("ItemA", b.transform);
		// Lookups search the whole tree, and the direct child ItemA is found before the nested
		// one. GetChildsFromAll returns both in that order, and the Contain forms match on part of
		// a name.
		Assert.Same(a, MyObject.GetChildFromAll(root, "ItemA"));
		Assert.Same(deep, MyObject.GetChildFromAll(b, "ItemA"));
		Assert.Null(MyObject.GetChildFromAll(root, "None"));
		Assert.Same(a, MyObject.GetChildFromAllContain(root, "Item"));
		Assert.Equal(new[] { a, deep }, MyObject.GetChildsFromAll(root, "ItemA"));
		Assert.Equal(3, MyObject.GetChildsFromAllContain(root, "Item").Length);
		// ToggleSet with index 1 turns on ItemB. After ToggleSet with false, ItemA's toggle is on.
		MyObject.ToggleSet(root, 1);
		Assert.True(b.GetComponent<UnityEngine.UI.Toggle>().isOn);
		MyObject.ToggleSet(root, false);
		Assert.True(a.GetComponent<UnityEngine.UI.Toggle>().isOn);
	}

	[Fact]
	public void RankingSignInIsRefusedSoNothingIsShownOrSent() {
		// On Android the sign-in is refused and saved as UseSocial false. A second Auth then
		// prints nothing, and no score report succeeds.
		Application.platform = RuntimePlatform.Android;
		Assert.Contains("Social sign-in refused", Output(Ranking.Auth));
		Assert.False(Ranking.successAuth);
		Assert.False(MySys.Prefs_GetBool("UseSocial", true));
		Assert.Empty(Output(Ranking.Auth));
		Ranking.ReportScore("board", 100);
		Ranking.ShowLeaderboardUI();
		Ranking.ShowAchievementsUI();
		Assert.False(Ranking.successReport);
		Application.platform = RuntimePlatform.IPhonePlayer;
		// Setting successAuth by hand lets ReportProgress report on the iPhone platform, and it is
		// cleared afterwards.
		Ranking.successAuth = true;
		Assert.Contains("Achivement [First] Report", Output(() => Ranking.ReportProgress("First", 100)));
		Ranking.successAuth = false;
	}

	[Fact]
	public void AdsLoadAtOnceAndTheInterstitialOpensOnShow() {
		GameObject go = Scene.Obj("Ads", null, typeof(MyAdMob));
		Scene.Activate(go);
		MyAdMob ads = go.GetComponent<MyAdMob>();
		// Only two loaded events are printed: one for the first Show and one for the Show after
		// DestroyBanner. The Show after Hide prints none.
		string o = Output(() => { ads.Show(); ads.Hide(); ads.Show(); ads.DestroyBanner(); ads.Show(); });
		Assert.Equal(2, o.Split("HandleAdLoaded event received").Length - 1);
		o = Output(() => { ads.Load(); ads.ShowInterstitial(); });
		Assert.Contains("HandleInterstitialLoaded event received", o);
		Assert.Contains("HandleInterstitialOpened event received", o);
		ads.DestroyInterstitial();
		// After DestroyInterstitial, ShowInterstitial prints nothing.
		Assert.Empty(Output(ads.ShowInterstitial));
	}
}
