/*
 * Tests the built game's menus through key presses, taps and button presses, mostly waiting 40
 * frames for each dialog to open or close. It covers the system and studio dialogs, the effect of
 * each menu button, the face camera modes in the video dialog, and a cycle button.
 * MenuLibraryTests runs on LibraryTest and checks the review prompt's counting, and a canvas built
 * in code that fades, moves and relocalizes its texts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : SceneTest {
	[Fact]
	public void SystemMenuFromEscapeQuitsOnYesAndStudioMenuFromTheCornerOpensLinks() {
		Run(40);
		// Escape opens SystemMenu. No closes it, while the later Yes sets Engine.quit, which is
		// the flag that ends the player's command loop.
		Scene.Key(KeyCode.Escape);
		Assert.Equal("SystemMenu", MUI.dialogKey);
		Run(40);
		Assert.True(Scene.Press("No"));
		Run(40);
		Assert.False(MUI.IsDialog);
		// The tap at (4.3, 12.9) opens the studio menu, whose fourth button, Button_03, opens the
		// privacy page.
		Scene.Tap(4.3f, 12.9f);
		Assert.Equal("MoaisoftMenu", MUI.dialogKey);
		Run(40);
		Assert.Contains("OpenURL http://www.gamestudio.example/PrivacyPolicy.html", Output(() => Scene.Press("Button_03")));
		Run(40);
		Scene.Key(KeyCode.Escape);
		Run(40);
		Assert.True(Scene.Press("Yes"));
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MenuButtonsDoTheirFunctions() {
		Run(70);
		// Each mute button stores its state and shows a toast with the new setting.
		Scene.Press("MuteSound");
		Assert.True(Sound.mute);
		Assert.True(MySys.Prefs_GetBool("MuteSound", false));
		Assert.Equal("Sound off", Object.FindObjectsOfType<MyToast>().Single().message);
		Scene.Press("MuteMusic");
		Assert.True(Music.mute);
		Assert.Equal("Music off", Object.FindObjectsOfType<MyToast>().Last().message);
		Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=http%3A%2F%2Flinks.example%2Fgoogleplay", Output(() => Scene.Press("ShareSNS")));
		// The capture file is deleted first, so finding it after Share shows that Share wrote it.
		File.Delete(MIO.captureFileName);
		Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=", Output(() => Scene.Press("Share")));
		Assert.True(File.Exists(MIO.captureFileName));
		// The screenshot file name appears within two frames of ShareUnder, and the Menu canvas
		// stays enabled.
		Assert.Contains("screenshot.png", Output(() => { Scene.Press("ShareUnder"); Run(2); }));
		Assert.True(GameObject.Find("Menu").GetComponent<UnityEngine.UI.Canvas>().enabled);
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", Output(() => Scene.Press("Review")));
		Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=", Output(() => Scene.Press("MyAdBanner")));
		// MuteNotification clears both MyNotify.notify and the stored Notify preference.
		Scene.Press("MuteNotification");
		Assert.False(MyNotify.notify);
		Assert.False(MySys.Prefs_GetBool("Notify", true));
		Scene.Press("Help");
		Assert.Equal("Help", MUI.dialogKey);
		Run(40);
		Scene.Press("Close");
		Run(40);
		Scene.Press("Pulldown");
		Run(70);
		Scene.Press("Language");
		Assert.Equal("Language", MUI.dialogKey);
		Run(40);
		// Choosing the Japanese button stores the preference and switches the language at once.
		// InitSave then removes the stored language.
		Scene.Press("日本語");
		Assert.Equal("Japanese", PlayerPrefs.GetString("Language"));
		Assert.Equal(SystemLanguage.Japanese, Localize.language);
		Run(40);
		Scene.Press("InitSave");
		Assert.False(PlayerPrefs.HasKey("Language"));
		// The social buttons are invoked through OnCLick directly. Sign-in is refused here as
		// well, and Video opens its dialog.
		Assert.Contains("Social sign-in refused", Output(() => GameObject.Find("GooglePlus").GetComponent<MyButton>().OnCLick("GooglePlus")));
		Assert.False(Ranking.successAuth);
		GameObject.Find("LeaderBoard").GetComponent<MyButton>().OnCLick("LeaderBoard");
		GameObject.Find("Video").GetComponent<MyButton>().OnCLick("Video");
		Assert.Equal("Video", MUI.dialogKey);
	}

	[Fact]
	public void VideoDialogSwitchesRecordingAndFaceCameraModes() {
		// These settings are static, so they are reset before the dialog is set up.
		MIO.recordPlayVideo = false;
		MIO.useFaceCamera = MIO.FACECAM.NOT_USE;
		MUI.DialogSetupEveryplay();
		Run(40);
		Assert.False(MIO.btnFaceCamera.interactable);
		Scene.Press("Toggle_VideoRecord");
		Assert.True(MIO.recordPlayVideo);
		Assert.True(Everyplay.FaceCamIsRecordingPermissionGranted());
		// Toggle_VideoFront steps through the face camera modes. The first press gives
		// without-preview and starts a session, two more give audio-only, and one more returns to
		// not-used and ends the session.
		Scene.Press("Toggle_VideoFront");
		Assert.Equal(MIO.FACECAM.USE_WITHOUT_PREVIEW, MIO.useFaceCamera);
		Assert.True(Everyplay.FaceCamIsSessionRunning());
		Scene.Press("Toggle_VideoFront");
		Scene.Press("Toggle_VideoFront");
		Assert.Equal(MIO.FACECAM.USE_AUDIO_ONLY, MIO.useFaceCamera);
		Scene.Press("Toggle_VideoFront");
		Assert.Equal(MIO.FACECAM.NOT_USE, MIO.useFaceCamera);
		Assert.False(Everyplay.FaceCamIsSessionRunning());
		MIO.VideoRecordStart();
		Assert.True(Everyplay.IsRecording());
		MIO.VideoRecordEnd();
		Assert.True(MIO.haveVideo);
		Assert.False(Everyplay.IsRecording());
		Application.platform = RuntimePlatform.IPhonePlayer;
		// On iPhone a bottom-centre origin becomes bottom-left, with x at half the screen width.
		MIO.VideoSetFaceCamPreviewOrigin(SpriteAlignment.BottomCenter);
		Assert.Equal(Everyplay.FaceCamPreviewOrigin.BottomLeft, Everyplay.previewOrigin);
		Assert.Equal(Screen.width / 2, Everyplay.previewX);
		Assert.Contains("gamename = Block Rescue", Output(MIO.VideoSetDefaultMetadata));
		Scene.Press("EveryplayBack");
		Run(40);
		Assert.False(MUI.IsDialog);
		Assert.Null(GameObject.Find("Dialog_Video"));
	}

	[Fact]
	public void CycleButtonShowsTheItemTextureAndText() {
		// The prefab is instantiated directly to test the cycle button on its own. Two SelectNext
		// calls after item 2 wrap to index 0, so the cycle has four items.
		GameObject dlg = Object.Instantiate(Resources.Load("Menu/DefaultDialogVideo")) as GameObject;
		MyButtonCycle cycle = MyObject.GetChildFromAll(dlg, "Toggle_VideoFront").GetComponent<MyButtonCycle>();
		cycle.SelectItem(2);
		Assert.Same(cycle.itemTexture[2], cycle.transform.FindChild("RawImage").GetComponent<RawImage>().texture);
		Assert.Equal("Face camera with preview", cycle.transform.FindChild("Text").GetComponent<Text>().text);
		cycle.SelectNext();
		cycle.SelectNext();
		Assert.Equal(0, cycle.index);
		Assert.Equal("Face camera off", cycle.transform.FindChild("Text").GetComponent<Text>().text);
	}
}

public class MenuLibraryTests : LibraryTest {
	[Fact]
	public void ReviewIsAskedEveryTwentiethTimeAndNeverAgainAfterRateOrNo() {
		// The first 19 calls show nothing and the 20th opens Review. Only three of its six buttons
		// can be pressed.
		for (int i = 0; i < 19; i++) MIO.DispReviewDialog(false);
		Assert.False(MUI.IsDialog);
		MIO.DispReviewDialog(false);
		Assert.Equal("Review", MUI.dialogKey);
		Assert.Equal(MIO.MAX_COUNT_TO_REVIEW, MIO.countForReview);
		Run(40);
		Assert.Equal(new[] { true, true, true, false, false, false }, Enumerable.Range(0, 6).Select(i => GameObject.Find("Button_0" + i).GetComponent<Button>().interactable));
		Scene.Press("Button_00");
		// The test calls ReviewInSwitch after each press to act on the chosen button. Button_00
		// leaves the count at 20, while Button_01 opens the store page and stores -1.
		MIO.ReviewInSwitch();
		Assert.Equal(20, MIO.countForReview);
		Run(40);
		MIO.DispReviewDialog(true);
		Run(40);
		Scene.Press("Button_01");
		Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=", Output(MIO.ReviewInSwitch));
		Assert.Equal(-1, PlayerPrefs.GetInt("CountForReview"));
		Run(40);
		// With the count at -1, 40 more calls open no dialog.
		for (int i = 0; i < 40; i++) MIO.DispReviewDialog(false);
		Assert.False(MUI.IsDialog);
		// SaveCountForReview(1) replaces the stored -1 before the next call. Button_02 then sets
		// the count to -1 again.
		MIO.SaveCountForReview(1);
		MIO.DispReviewDialog(false);
		Run(40);
		Scene.Press("Button_02");
		MIO.ReviewInSwitch();
		Assert.Equal(-1, MIO.countForReview);
	}

	[Fact]
	public void MenuCanvasFadesMovesAndRelocalizesItsTexts() {
		// The registered loader builds the menu in code: a canvas with a panel, a TextMessage, and
		// a Label whose text is "Yes".
		Engine.RegisterAsset("Menu/TestMenu", () => {
			GameObject root = Scene.Obj("TestMenu", null, typeof(RectTransform), typeof(UnityEngine.UI.Canvas), typeof(CanvasScaler), typeof(MyCanvas));
			GameObject pnl = Scene.Obj("Panel", root.transform, typeof(RectTransform), typeof(CanvasGroup));
			Scene.Obj("TextMessage", pnl.transform, typeof(RectTransform), typeof(Text));
			Scene.Obj("Label", pnl.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = "Yes";
			return root;
		});
		MyCanvas menu = MUI.MenuSetup("Title", "TestMenu");
		Transform panel = menu.transform.FindChild("Panel");
		Run(10);
		// Ten frames in, the panel is partly faded in. By frame 40 it is fully shown, the menu is
		// in INPUT mode and the title is in TextMessage.
		Assert.InRange(panel.GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
		Run(30);
		Assert.Equal(MyCanvas.MODE.INPUT, menu.mode);
		Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
		Assert.Equal("Title", panel.FindChild("TextMessage").GetComponent<Text>().text);
		// Move, Rotate and Zoom run together over 0.5 s and have reached their targets after 40
		// frames.
		menu.Move(new Vector3(100f, 0f, 0f), 0.5f);
		menu.Rotate(new Vector3(0f, 0f, 90f), 0.5f);
		menu.Zoom(new Vector3(2f, 2f, 1f), 0.5f);
		Run(40);
		Near(new Vector3(2f, 2f, 1f), panel.localScale);
		Near(new Vector3(100f, 0f, 0f), panel.localPosition);
		Assert.Equal(90f, panel.localEulerAngles.z, 3);
		menu.FadeOut();
		Run(40);
		Assert.False(menu.gameObject.activeSelf);
		PlayerPrefs.SetString("Language", "Japanese");
		Localize.LoadLanguageFile(true);
		// Fading back in after the switch to Japanese relocalizes the Label, turning "Yes" into
		// "はい".
		menu.FadeIn();
		Run(40);
		Assert.Equal("はい", panel.FindChild("Label").GetComponent<Text>().text);
		menu.Disable();
		Run(2);
		Assert.False(menu.gameObject.activeSelf);
		menu.Display();
		Run(2);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal(MyCanvas.MODE.INPUT, menu.mode);
		// With FADE_EFFECT.NOP each fade completes in one frame: FadeIn gives full alpha and INPUT
		// mode, and FadeOut leaves the menu inactive.
		menu.fadeEffect = MyCanvas.FADE_EFFECT.NOP;
		menu.FadeIn();
		Run(1);
		Assert.Equal(MyCanvas.MODE.INPUT, menu.mode);
		Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
		menu.FadeOut();
		Run(1);
		Assert.False(menu.gameObject.activeSelf);
	}
}
