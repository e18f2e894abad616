/*
 * Checks timed effects by stepping frames with Run and reading object state or the console text
 * captured by Output. It covers sound effects and music that play, loop, stop and mute, error
 * lines for missing clips, and screen fades and flashes read through GUI.color. It also follows
 * the telop through its modes, shows one toast replacing another and then expiring, places speech
 * balloons toward a point or a target, and runs a signboard script of fades, moves, sounds and
 * labelled loops.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EffectTests : LibraryTest {
	[Fact]
	public void SoundsAndMusicPlayForTheirClipsLengthLoopStopAndMute() {
		// The click is no longer playing after 7 frames. The looping burn sound is still playing
		// after 20 frames and stops only when Stop is called.
		Assert.Contains("Play Click", Output(() => Sound.Play(Sound.SE.CLICK)));
		Assert.True(Sound.Check(Sound.SE.CLICK));
		Run(7);
		Assert.False(Sound.Check(Sound.SE.CLICK));
		Sound.PlayLoop(Game.SE.BURN);
		Run(20);
		Assert.True(Sound.Check(Game.SE.BURN));
		Sound.Stop();
		Assert.False(Sound.Check(Game.SE.BURN));
		// After 120 frames the game music plays. Play followed by StopOther stops it at once, and
		// the game-over tune has ended 70 frames later.
		Run(120);
		Assert.True(Music.music[(int)Game.BGM.GAME].isPlaying);
		Music.Play(Game.BGM.GAMEOVER);
		Music.StopOther(Game.BGM.GAMEOVER);
		Assert.False(Music.music[(int)Game.BGM.GAME].isPlaying);
		Run(70);
		Assert.False(Music.music[(int)Game.BGM.GAMEOVER].isPlaying);
		Sound.Mute(true);
		Assert.Contains("Play Beep (muted)", Output(() => Sound.Play(Sound.SE.BEEP)));
		// With MuteMusic stored as 1, rebuilding the scene gives Music.mute true. The earlier
		// Sound.Mute(true) is not kept across the rebuild, so Sound.mute is false.
		PlayerPrefs.SetInt("MuteMusic", 1);
		Scene.Build();
		Assert.True(Music.mute);
		Assert.False(Sound.mute);
	}

	[Fact]
	public void MissingSoundOrMusicFileIsLoggedAndLeavesNoClip() {
		// A missing file name is logged as an error and leaves no clip, so a later Play prints no
		// "Play" line and the music slot does not play.
		Assert.Contains("Error: Not found NoSuchClip", Output(() => Sound.Set(Sound.SE.TIPS, "NoSuchClip", 1f, 1f)));
		Assert.DoesNotContain("Play", Output(() => Sound.Play(Sound.SE.TIPS)));
		Assert.Contains("Error: Not found NoSuchTune", Output(() => Music.Set(Game.BGM.GAME, "NoSuchTune", 1f, 1f, true)));
		Music.Play(Game.BGM.GAME);
		Assert.False(Music.music[(int)Game.BGM.GAME].isPlaying);
	}

	[Fact]
	public void ScreenFadesAndFlashesOverTime() {
		// Alpha is compared to one decimal place. After 30 frames of a 1 second fade-out it is
		// about 0.5, which fits 60 frames a second. After 10 frames of a 0.5 second fade-in it is
		// about 1 - 10/30 = 0.67.
		MUI.FadeOut(1f, Color.black);
		Run(30);
		Assert.Equal(0.5f, GUI.color.a, 1);
		Run(40);
		// IsFade is still true after the fade-out has run its full 60 frames. It is only false
		// once the fade-in has finished.
		Assert.True(MUI.IsFade);
		MUI.FadeIn(0.5f, Color.white);
		Run(10);
		Assert.Equal(0.67f, GUI.color.a, 1);
		Run(30);
		Assert.False(MUI.IsFade);
		// A flash with a count of 2 is still running at frame 45 and over by frame 125. One
		// started without a count is still flashing after 70 frames, and IsFlash is false 61
		// frames after FlashStop.
		MUI.FlashStart(2f, new Color(1f, 0f, 0f), 2);
		Run(45);
		Assert.True(MUI.IsFlash);
		Assert.Equal(1f, GUI.color.r);
		Run(80);
		Assert.False(MUI.IsFlash);
		MUI.FlashStart(2f, Color.white);
		Run(70);
		Assert.True(MUI.IsFlash);
		MUI.FlashStop();
		Run(61);
		Assert.False(MUI.IsFlash);
	}

	[Fact]
	public void TelopFadesInScrollsAndFadesOut() {
		MUI.TelopSetup("Breaking news", 0.9f, 20f, 1.5f, 0.5f, "Fade/Fade");
		Assert.Equal("Breaking news", MUI.txtTelop.transform.GetChild(0).GetComponent<GUIText>().text);
		string modes = string.Empty;
		// The loop records a mode each time it differs from the last one recorded, which gives the
		// order FADE_IN, SCROLL, FADE_OUT. It stops when the telop is back at NOP, with 600 frames
		// as an upper bound.
		for (int i = 0; i < 600 && MUI.telopMode != MUI.TELOP_MODE.NOP; i++) {
			if (!modes.EndsWith(MUI.telopMode.ToString())) modes += " " + MUI.telopMode;
			MUI.TelopUpdate();
			Run(1);
		}
		Assert.Equal(" FADE_IN SCROLL FADE_OUT", modes);
		Assert.Null(MUI.txtTelop);
		Assert.Null(GameObject.Find("TelopBack"));
		MUI.TelopSetup("Again", 0.9f, 20f, 1.5f, 0.5f, "Fade/Fade");
		// TelopClose on a telop that was just set up removes TextTelop within one frame.
		MUI.TelopClose();
		Run(1);
		Assert.Null(GameObject.Find("TextTelop"));
	}

	[Fact]
	public void ToastShowsItsMessageIsReplacedAndGoesAway() {
		MUI.ShowToast("Hello");
		Run(1);
		// After the second call only one MyToast exists, and it shows "Again" with a panel
		// sizeDelta of 160 by 50.
		MUI.ShowToast("Again", new Vector3(100f, 200f, 0f));
		Run(1);
		MyToast toast = Object.FindObjectsOfType<MyToast>().Single();
		Assert.Equal("Again", MyObject.GetChildFromAll(toast.gameObject, "Text").GetComponent<Text>().text);
		Near(new Vector2(160f, 50f), ((RectTransform)toast.transform.FindChild("Panel")).sizeDelta);
		// At frame 137 the panel alpha is between 0.1 and 0.9, so it is part way through fading.
		// By frame 167 the toast object is gone.
		Run(135);
		Assert.InRange(toast.transform.FindChild("Panel").GetComponent<CanvasGroup>().alpha, 0.1f, 0.9f);
		Run(30);
		Assert.Empty(Object.FindObjectsOfType<MyToast>());
	}

	[Fact]
	public void BalloonIsPlacedWithItsTailAndZoomsInALoop() {
		// Under English the material comes from the folder with the "(Eng)" footer. Under Japanese
		// it comes from the plain Balloon folder.
		MUI.BalloonSetLanguage("(Eng),(FR)");
		Signboard sign = (Object.Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
		// With anchor (2,2) and size 5, the balloon sits at (0,10,-5) with x scale 8. It reaches
		// 1.2 × 8 after 30 frames, and the scale measured 60 frames later is the same again 180
		// frames after that.
		MUI.BalloonSetup(sign, "Tap", new Vector3(2f, 2f, 0f), 5f);
		Assert.Same(Resources.Load("Balloon(Eng)/Tap"), sign.GetComponent<Renderer>().sharedMaterial);
		Near(new Vector3(0f, 10f, -5f), sign.transform.position);
		Assert.Equal(8f, sign.transform.localScale.x, 3);
		Run(30);
		Transform tail = sign.transform.FindChild("Tail");
		Near(new Vector3(1f, 6f, -4f), tail.position);
		Assert.Equal(1.2f * 8f, sign.transform.localScale.x, 3);
		Run(60);
		float scale = sign.transform.localScale.x;
		Run(180);
		Assert.Equal(scale, sign.transform.localScale.x, 2);
		GameObject target = new GameObject("Target");
		target.transform.position = new Vector3(-2f, 4f, 0f);
		// With a viewport anchor and a target at (-2,4), the tail ends at y = (12.4 + 4) / 2 =
		// 8.2, midway to the target's height.
		MUI.BalloonSetup(sign, "Tap", new Vector2(0.5f, 0.9f), target, 3f);
		Run(30);
		Near(new Vector3(-1f, (12.4f + 4f) / 2f, -3.5f), tail.position);
		PlayerPrefs.SetString("Language", "Japanese");
		Localize.LoadLanguageFile(true);
		MUI.BalloonSetup(sign, "Tap", target, 5f);
		Assert.Same(Resources.Load("Balloon/Tap"), sign.GetComponent<Renderer>().sharedMaterial);
		// A viewport anchor of (0.5,0.5) puts the balloon at (0,6,-5).
		MUI.BalloonSetup(sign, "Tap", new Vector2(0.5f, 0.5f), new Vector3(0f, 0f, 0f), 5f);
		Near(new Vector3(0f, 6f, -5f), sign.transform.position);
	}

	[Fact]
	public void SignboardLoopsToItsLabelAsManyTimesAsAskedThenKeepsItsLastState() {
		Signboard sign = (Object.Instantiate(Resources.Load("PreFab/Signboard/Signboard_XY")) as GameObject).GetComponent<Signboard>();
		// The script fades in over 0.5 s, sets the label "Loop" at 0.5 s, moves right and back,
		// plays Tips at 1 s and jumps to Loop at 1.2 s twice. Tips therefore plays 3 times: once
		// on the first pass and once for each jump. Afterwards the sign stays at (0,6,0) at full
		// alpha.
		sign.BattiReset();
		sign.Init(new Vector3(0.5f, 0.5f, 10f));
		sign.AddFadeIn(0f, 0.5f);
		sign.AddLabel(0.5f, "Loop");
		sign.AddMove(0.5f, 0.5f, new Vector3(1f, 0.5f, 10f));
		sign.AddMove(1f, 0f, new Vector3(0.5f, 0.5f, 10f));
		sign.AddSound(1f, Sound.SE.TIPS);
		sign.AddLoop(1.2f, "Loop", 2);
		sign.AddPeriod(2f);
		Run(15);
		Assert.Equal(0.5f, sign.GetComponent<Renderer>().material.color.a, 1);
		Run(42);
		// At frame 57 the move toward viewport x 1 is under way, so world x lies between 4 and
		// 5.34.
		Assert.InRange(sign.transform.position.x, 4f, 5.34f);
		int plays = 0;
		// Output is captured one frame at a time, and the "Play Tips" lines are counted by
		// splitting the text.
		for (int i = 0; i < 240; i++) plays += Output(() => Run(1)).Split("Play Tips").Length - 1;
		Assert.Equal(3, plays);
		Near(new Vector3(0f, 6f, 0f), sign.transform.position);
		Assert.Equal(1f, sign.GetComponent<Renderer>().material.color.a);
	}
}
