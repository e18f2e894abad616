/*
 * Exercises the shared UI and helper scripts one at a time, on a fresh scene whose game loop is
 * off: screen-scaled GUI sizes, camera framing, the corner button, indicator, popups, gauge,
 * scrolling lines, GUI effects, touch, debug text, movie cursor, memory text, sleep tint and
 * self-removing particles. Components that need fields or children before they wake are built with
 * Make. Time moves only through Run, so frame counts are the timing, at 60 frames a second as the
 * Indicator check assumes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WidgetTests : LibraryTest {
	// An object as the editor would hold it: fields and children set before it wakes.
	static GameObject Make(string name, Action<GameObject> build, params Type[] types) {
		GameObject go = Scene.Obj(name, null, types);
		build(go);
		Scene.Activate(go);
		return go;
	}

	[Fact]
	public void GuiSizesScaleWithTheScreen() {
		// At 640 by 960, sizes stay in pixels unchanged; MiddleCenter puts the rect's origin at
		// minus half its size, so the rect is centred on its position.
		Assert.Equal(new Rect(-50, -25, 100, 50), MUI.GetGuiPixelInset(100, 50, TextAnchor.MiddleCenter));
		Screen.width = 1280;
		Screen.height = 1920;
		// Doubling the screen doubles the size to 200 by 100, and UpperRight shifts the origin by
		// the full width and height, so the rect hangs left and down from its anchor.
		Assert.Equal(new Rect(-200, -100, 200, 100), MUI.GetGuiPixelInset(100, 50, TextAnchor.UpperRight));
		// The last argument caps the size: 100 would scale to 200 pixels but comes out at 59 here,
		// and LowerRight puts x at minus that width.
		Assert.Equal(new Rect(-59, 0, 59, 59), MUI.GetGuiPixelInsetAdjustW(100, TextAnchor.LowerRight, 1f));
		Assert.Equal(new Rect(0, -40, 40, 40), MUI.GetGuiPixelInsetAdjustH(20, TextAnchor.UpperLeft));
		// Under the same cap the height is 59, and the width keeps the 2 to 1 ratio at 118.
		Assert.Equal(new Rect(0, -59, 118, 59), MUI.GetGuiPixelInsetAdjustH(100, 50, TextAnchor.UpperLeft, 1f));
		// The arguments are fractions of the 1280 by 1920 screen: a half gives 640 and 960, a
		// tenth gives 128 and 192.
		Assert.Equal(new Rect(640, 960, 128, 192), MUI.GetGuiRect(0.5f, 0.5f, 0.1f, 0.1f));
		Assert.Equal(20, MUI.GetGuiPixelW(10));
		Assert.Equal(20, MUI.GetGuiPixelH(10));
		Near(new Vector2(10.67f, 16f), MUI.GetFitRate(1f, 1f));
		GUISkin skin = new GUISkin();
		skin.customStyles = new[] { new GUIStyle { name = "Title*1.5" }, new GUIStyle { name = "Icon", imagePosition = ImagePosition.ImageOnly } };
		// Font sizes scale with the screen: 20 becomes 40, a style whose name ends in *1.5 gets
		// 1.5 times that (60), and an image-only style gets no font size.
		MUI.GuiFontSizeAutoFit(skin, 20f);
		MUI.GuiFontSizeAutoFit_ScrollBar(skin, 20f);
		Assert.Equal(40, skin.button.fontSize);
		Assert.Equal(60, skin.customStyles[0].fontSize);
		Assert.Equal(0, skin.customStyles[1].fontSize);
		Assert.Equal(6, skin.label.margin.left);
		Assert.Equal(30f, skin.verticalScrollbar.fixedWidth);
		// -1 leaves a side as it is: the left margin is set to 1 and the bottom padding to 9,
		// while the right margin keeps the 6 the auto fit gave it.
		MUI.GuiStyle_SetMarginPadding(skin, "Title*1.5", 1, -1, -1, -1, -1, -1, -1, 9);
		Assert.Equal(new[] { 1, 6, 9 }, new[] { skin.customStyles[0].margin.left, skin.customStyles[0].margin.right, skin.customStyles[0].padding.bottom });
		// Called only to check that it runs with these styles; its result is not checked.
		MUI.GuiBatchTowColumns("Name", "Value", "Title*1.5", "Title*1.5", 100);

		GUIText txt = (MUI.Print("TextEscape", new Vector2(0.2f, 0.3f), "Hi", TextAnchor.LowerLeft) as GameObject).GetComponent<GUIText>();
		Near(new Vector3(0.2f, 0.3f, 0f), txt.transform.position);
		GUIText telop = (Object.Instantiate(Resources.Load("PreFab/Text/TextTelop")) as GameObject).GetComponent<GUIText>();
		telop.name = "TextTelop";
		// ShadowTextSet gives the text a child named after it plus _Border. ShadowTextColor wraps
		// only the main text in a colour tag, and ShadowText updates the child as well.
		MUI.ShadowTextSet(telop, 0.01f);
		MUI.ShadowTextColor(telop, "Go", "red");
		Assert.Equal("<color=red>Go</color>", telop.text);
		Assert.Equal("Go", telop.transform.GetChild(0).GetComponent<GUIText>().text);
		Assert.Equal("TextTelop_Border", telop.transform.GetChild(0).name);
		MUI.ShadowText(telop, "Stop");
		Assert.Equal("Stop", telop.transform.GetChild(0).GetComponent<GUIText>().text);
		// Width 1 and height 2 give a y scale of twice the aspect ratio; adjusting by height
		// instead makes x the y scale divided by that ratio.
		MUI.SetTextAspectRatioAdjustWidth(txt, 1f, 2f);
		Assert.Equal(2f * MUI.aspectRatio, txt.transform.localScale.y, 3);
		MUI.SetTextAspectRatioAdjustHeight(txt, 1f, 1f);
		Assert.Equal(txt.transform.localScale.y / MUI.aspectRatio, txt.transform.localScale.x, 3);
		// With the camera turned 90 degrees about x, GetFitRateY of 1 gives 16.
		Camera.main.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		Assert.Equal(16f, MUI.GetFitRateY(1f), 2);
	}

	[Fact]
	public void CameraFramesTwoPointsAndTheBackgroundFillsTheScreen() {
		// The screen's aspect is 640/960 = 2/3. A span 10 wide needs a half height of 5 / (2/3) =
		// 7.5, more than the 4 needed for the span 8 high, so 7.5 is used and the camera centres
		// on (0, 4) while keeping z at -10.
		MUI.CameraAdjust(new Vector3(-5f, 0f, 0f), new Vector3(5f, 8f, 0f));
		Assert.Equal(7.5f, Camera.main.orthographicSize, 3);
		Near(new Vector3(0f, 4f, -10f), Camera.main.transform.position);
		GameObject bg = Scene.Obj("Bg", null, typeof(Renderer));
		bg.transform.position = new Vector3(1f, 1f, 5f);
		Scene.Activate(bg);
		bg.GetComponent<Renderer>().enabled = false;
		// Setup stores the span and the background's name for the ScreenFit made next; the
		// background starts hidden and off-centre.
		ScreenFit.Setup(new Vector3(-4f, 0f, 0f), new Vector3(4f, 2f, 0f), "Bg");
		ScreenFit fit = Make("Fit", f => {}, typeof(ScreenFit)).GetComponent<ScreenFit>();
		// Within these frames ScreenFit turns itself off. A half width of 4 gives a size of 4 /
		// (2/3) = 6 and the camera moves to the centre (0, 1). The background keeps its z of 5, is
		// centred, scaled to the 8 by 12 view plus 0.03, and shown again.
		Run(10);
		Assert.False(fit.enabled);
		Assert.Equal(6f, Camera.main.orthographicSize, 3);
		Near(new Vector3(0f, 1f, -10f), Camera.main.transform.position);
		Near(new Vector3(0f, 1f, 5f), bg.transform.position);
		Near(new Vector3(8.03f, 12.03f, 1f), bg.transform.localScale);
		Assert.True(bg.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void CornerButtonSlidesInPushesReleasesBlinksAndSlidesOut() {
		CornerButton corner = GameObject.Find("QuitButton").GetComponent<CornerButton>();
		GUITexture tex = corner.GetComponent<GUITexture>();
		// The quit button starts outside the top-left corner; 40 calls with true slide it in to
		// (0.05, 0.95) and switch it to INPUT.
		Near(new Vector3(-0.05f, 1.05f, 0f), corner.transform.position);
		for (int i = 0; i < 40; i++) { corner.CallEveryFrame(true); Run(1); }
		Assert.Equal(CornerButton.MODE.INPUT, corner.mode);
		Near(new Vector3(0.05f, 0.95f, 0f), corner.transform.position);
		Input.mousePosition = new Vector3(0.1f * Screen.width, 0.99f * Screen.height, 0f);
		Input.SetMouseButton(0, true);
		// A press at 99% of the screen height reports no push.
		Assert.False(corner.CallEveryFrame(true));
		Input.SetMouseButton(0, false);
		Run(1);
		corner.CallEveryFrame(true);
		Input.mousePosition = new Vector3(0.1f * Screen.width, 0.93f * Screen.height, 0f);
		Input.SetMouseButton(0, true);
		// After a release and one more frame, a press at 93% of the height is reported and shows
		// the push texture; while the press is held, the pixel width moves away from 64 over the
		// next frames.
		Assert.True(corner.CallEveryFrame(true));
		Assert.Same(corner.texturePush, tex.texture);
		Run(10);
		Assert.NotEqual(64f, tex.pixelInset.width);
		Input.SetMouseButton(0, false);
		// CallEveryCancelFrame reports false while the mouse is up and true on a new press, which
		// puts the release texture back.
		Assert.False(corner.CallEveryCancelFrame(true));
		Input.SetMouseButton(0, true);
		Assert.True(corner.CallEveryCancelFrame(true));
		Assert.Same(corner.textureRelease, tex.texture);
		Input.SetMouseButton(0, false);
		// Every blend of red and blue has green 0 and alpha 1, so these checks hold at any point
		// of the blink.
		corner.Blink(new Color(1f, 0f, 0f), new Color(0f, 0f, 1f), 3f, 1f);
		Run(20);
		Assert.Equal(0f, tex.color.g, 2);
		Assert.Equal(1f, tex.color.a, 2);
		// Calling with false for 40 frames slides the button back out and puts it in NOP.
		for (int i = 0; i < 40; i++) { corner.CallEveryFrame(false); Run(1); }
		Assert.Equal(CornerButton.MODE.NOP, corner.mode);
		Near(new Vector3(-0.05f, 1.05f, 0f), corner.transform.position);
		// SetArea with a centre anchor puts the inset's origin at minus half its size on both
		// axes.
		corner.anchor = TextAnchor.MiddleCenter;
		corner.SetArea(corner.size, corner.maxCentimeter);
		Run(5);
		Assert.Equal(-tex.pixelInset.width / 2f, tex.pixelInset.x, 2);
		Assert.Equal(-tex.pixelInset.height / 2f, tex.pixelInset.y, 2);
	}

	[Fact]
	public void IndicatorCyclesItsTexturesAndPulses() {
		Texture2D[] texs = { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		Indicator ind = Make("Indicator", i => { i.GetComponent<Indicator>().texture = texs; i.GetComponent<Indicator>().termChange = 0.1f; }, typeof(GUITexture), typeof(Indicator)).GetComponent<Indicator>();
		// SetUp places and sizes the indicator but leaves it inactive until SetActive.
		ind.SetUp(new Vector2(0.5f, 0.5f), 0.2f);
		Assert.False(ind.gameObject.activeSelf);
		ind.SetActive(true);
		// Textures change every 0.1 seconds. After 7 frames (about 0.117 s) the second texture
		// shows; after 19 frames (about 0.317 s) three changes have wrapped back to the first of
		// the three.
		Run(7);
		Assert.Same(texs[1], ind.GetComponent<GUITexture>().texture);
		Run(12);
		Assert.Same(texs[0], ind.GetComponent<GUITexture>().texture);
		// The pulse is size × (1 + cos(3t) × 0.05) with t = 18/60 seconds. The y scale is x
		// divided by 1.5, so 0.2 of 640 pixels and 0.133 of 960 pixels are both 128 pixels and the
		// indicator stays square.
		Assert.Equal(0.2f * (1f + Mathf.Cos(18f / 60f * 3f) * 0.05f), ind.transform.localScale.x, 4);
		Assert.Equal(0.2f / 1.5f * (1f + Mathf.Cos(18f / 60f * 3f) * 0.05f), ind.transform.localScale.y, 4);
	}

	[Fact]
	public void PopupTextureMovesFadesAndGoesOnePerId() {
		Func<PopupTexture> make = () => Make("Popup", p => {}, typeof(GUITexture), typeof(PopupTexture)).GetComponent<PopupTexture>();
		// Set names the object after its id (Popup_3), and with a fade-in effect it starts at
		// alpha 0.
		PopupTexture pop = make().Set(new Vector2(0.5f, 0.5f), new Texture2D(8, 4), 3, false);
		pop.SetTime(1f, 0.5f);
		pop.SetDistance(new Vector2(0f, 0.2f), PopupTexture.MOVE.STRAIGHT, PopupTexture.MOVE.STRAIGHT);
		pop.SetEffect(PopupTexture.EFFECT.FADE, PopupTexture.EFFECT.NOP, PopupTexture.EFFECT.FADE);
		Assert.Equal("Popup_3", pop.name);
		Assert.Equal(0f, pop.GetComponent<GUITexture>().color.a);
		Run(3);
		Assert.InRange(pop.GetComponent<GUITexture>().color.a, 0.1f, 0.9f);
		Run(30);
		// After 33 frames the move is done: 0.5 plus the 0.2 distance.
		Assert.Equal(0.7f, pop.transform.position.y, 3);
		// A second popup with id 3 and false is refused while the first is shown: Set returns null
		// and the new object is removed. With true, the new popup replaces the first, which is
		// destroyed.
		Assert.Null(make().Set(new Vector2(0f, 0f), new Texture2D(8, 4), 3, false));
		PopupTexture second = make().Set(new Vector2(0f, 0f), new Texture2D(8, 4), 3, true);
		second.SetBlink(new Color(1f, 0f, 0f), new Color(0f, 0f, 1f), 1f);
		Run(30);
		Assert.Null(GameObject.Find("Popup"));
		Assert.True(pop == null);
		// After 30 frames, half of the 1 second blink, red is about halfway between 1 and 0.
		Assert.Equal(0.5f, second.GetComponent<GUITexture>().color.r, 1);
		// The second popup removes itself within 300 frames.
		Run(300);
		Assert.True(second == null);
	}

	[Fact]
	public void GaugeShowsItsValueAndAnimatesTheFill() {
		MyGauge gauge = Make("Gauge", g => {
			foreach (string n in new[] { "ImageValue", "ImageAnime" }) Scene.Obj(n, g.transform, typeof(Image));
			Scene.Obj("Text", g.transform, typeof(Text));
			g.GetComponent<MyGauge>().unit = "HP";
		}, typeof(MyGauge)).GetComponent<MyGauge>();
		Image val = gauge.transform.FindChild("ImageValue").GetComponent<Image>();
		Image anm = gauge.transform.FindChild("ImageAnime").GetComponent<Image>();
		// Setup shows the value with its unit and sets the animated fill to 50 / 100 = 0.5.
		gauge.Setup(50, 100);
		Assert.Equal("50 HP", gauge.transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Equal(0.5f, anm.fillAmount);
		// Damage adds its argument, so -20 takes 50 to 30. The value fill drops to 0.3 at once;
		// the animated fill stays at 0.5 for 29 frames, moves during the next 30 and has reached
		// 0.3 by frame 99.
		gauge.Damage(-20);
		Assert.Equal("30 HP", gauge.transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Equal(0.3f, val.fillAmount);
		Run(29);
		Assert.Equal(0.5f, anm.fillAmount);
		Run(30);
		Assert.InRange(anm.fillAmount, 0.31f, 0.49f);
		Run(40);
		Assert.Equal(0.3f, anm.fillAmount, 4);
		gauge.animationTime = 2f;
		// Change clamps 150 to the maximum of 100, and with animationTime 2 the fill reaches 1
		// within 160 frames.
		gauge.Change(150);
		Assert.Equal(100, gauge.value);
		Run(160);
		Assert.Equal(1f, anm.fillAmount, 4);
	}

	[Fact]
	public void ScrollAddsLinesAndScrollsThemAway() {
		// Resources.Load falls back to assets registered with the engine, so this factory supplies
		// the line prefab the scroll uses.
		Engine.RegisterAsset("Test/Line", () => {
			GameObject l = Scene.Obj("Line", null, typeof(RectTransform), typeof(Text));
			((RectTransform)l.transform).sizeDelta = new Vector2(100f, 20f);
			return l;
		});
		MyScroll scroll = Make("Scroll", s => {
			((RectTransform)s.transform).sizeDelta = new Vector2(100f, 100f);
			s.GetComponent<MyScroll>().PfLin = Resources.Load("Test/Line") as GameObject;
			s.GetComponent<MyScroll>().maxLine = 5;
		}, typeof(RectTransform), typeof(MyScroll)).GetComponent<MyScroll>();
		// Text with a line break becomes two lines, Line_00 and Line_01; after 120 frames the
		// older line sits one line height (20) above the newer one at 0.
		scroll.AddLine("first\nsecond");
		Assert.Equal("second", scroll.transform.FindChild("Line_01").GetComponent<Text>().text);
		Run(120);
		Assert.Equal(20f, ((RectTransform)scroll.transform.FindChild("Line_00")).anchoredPosition.y, 1);
		Assert.Equal(0f, ((RectTransform)scroll.transform.FindChild("Line_01")).anchoredPosition.y, 1);
		// After four more scroll steps and one more line, the oldest line has gone out within 200
		// frames and is removed, while Line_01 is still there.
		for (int i = 0; i < 4; i++) scroll.ScrollLine();
		scroll.AddLine(string.Empty);
		Run(200);
		Assert.Null(scroll.transform.FindChild("Line_00"));
		Assert.NotNull(scroll.transform.FindChild("Line_01"));
		// Reset removes every line by the next frame.
		scroll.Reset();
		Run(1);
		Assert.Equal(0, scroll.transform.childCount);
	}

	[Fact]
	public void GuiEffectsRunForTheirTermAndRestore() {
		// autoStart runs the BUBBLE scale effect for its 1 second term as soon as the object
		// wakes.
		MyGuiEffect eff = Make("Effect", e => {
			MyGuiEffect m = e.GetComponent<MyGuiEffect>();
			m.autoStart = true;
			m.sclEffect = MyGuiEffect.EFFECT.BUBBLE;
			m.sclTerm = 1f;
		}, typeof(RectTransform), typeof(Text), typeof(CanvasGroup), typeof(MyGuiEffect)).GetComponent<MyGuiEffect>();
		Run(20);
		Assert.NotEqual(1f, eff.transform.localScale.x, 3);
		// By 65 frames, past the term, the scale is back to 1 and the component has disabled
		// itself.
		Run(45);
		Near(Vector2.one, (Vector2)eff.transform.localScale);
		Assert.False(eff.enabled);
		// Vibration, swing and blink run together and are under way after 15 frames. After 65
		// frames all have restored position and angle, and the blink has ended on its second
		// colour, white.
		eff.Viblate(0.5f, new Vector2(5f, 5f));
		eff.Swing(1f, 1f, 30f);
		eff.Blink(0.5f, 1f, Color.black, Color.white);
		Run(15);
		Assert.NotEqual(Vector2.zero, ((RectTransform)eff.transform).anchoredPosition);
		Assert.NotEqual(0f, eff.transform.localEulerAngles.z);
		Assert.InRange(eff.GetComponent<Text>().color.r, 0.1f, 0.9f);
		Run(50);
		Near(Vector2.zero, ((RectTransform)eff.transform).anchoredPosition);
		Assert.Equal(0f, eff.transform.localEulerAngles.z);
		Assert.Equal(Color.white, eff.GetComponent<Text>().color);
		// FADE_IN_ZOOM ends at scale 1 within 35 frames of its 0.5 second term; FADE_IN is halfway
		// after 15 frames, at alpha 0.5.
		eff.FadeIn(MyGuiEffect.EFFECT.FADE_IN_ZOOM, 0.5f);
		Run(35);
		Near(Vector3.one, eff.transform.localScale);
		eff.FadeIn(MyGuiEffect.EFFECT.FADE_IN, 0.5f);
		Run(15);
		Assert.Equal(0.5f, eff.GetComponent<CanvasGroup>().alpha, 1);
		// FADE_OUT_ZOOM takes the scale slightly above 1 on its first frame and deactivates the
		// object by the end of its term.
		eff.FadeOut(MyGuiEffect.EFFECT.FADE_OUT_ZOOM, 0.5f);
		Run(1);
		Assert.InRange(eff.transform.localScale.x, 1f, 1.01f);
		Run(34);
		Assert.False(eff.gameObject.activeSelf);
	}

	[Fact]
	public void TouchGivesTheTouchedObjectPointStatusAndParticles() {
		// The stage's blocks are removed so that only the box can be hit.
		foreach (Block b in Object.FindObjectsOfType<Block>()) Object.Destroy(b.gameObject);
		GameObject box = Make("Box", b => b.transform.position = new Vector3(1f, 2f, 0f), typeof(BoxCollider));
		MyTouch touch = Make("Touch", t => {
			t.GetComponent<MyTouch>().useEffect = true;
			t.GetComponent<MyTouch>().useMultiTouch = true;
		}, typeof(ParticleSystem), typeof(MyTouch)).GetComponent<MyTouch>();
		Run(1);
		// The point lies on the box's front face; the unit box is centred on z 0, so the hit comes
		// at z -0.5.
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(1.2f, 2.3f, 0f));
		Input.mousePosition = screen;
		Input.SetMouseButton(0, true);
		// On the press frame the box is the down object and the phase is Began; 20 particles are
		// emitted and the effect is placed at the touch point at z 5.
		Run(1);
		Assert.Same(box, MyTouch.selectedGameObjectDown);
		Near(new Vector3(1.2f, 2.3f, -0.5f), MyTouch.selectedHit);
		Assert.Equal(TouchPhase.Began, MyTouch.status[0].phase);
		Assert.Equal(20, touch.GetComponent<ParticleSystem>().particleCount);
		Near(new Vector3(1.2f, 2.3f, 5f), touch.transform.position);
		// The next frame reports the box as the held object, clears the down object and moves the
		// phase to Moved.
		Run(1);
		Assert.Same(box, MyTouch.selectedGameObject);
		Assert.Null(MyTouch.selectedGameObjectDown);
		Assert.Equal(TouchPhase.Moved, MyTouch.status[0].phase);
		Input.SetMouseButton(0, false);
		Run(2);
		// Two frames after the release the slot is free again, with fingerId -1.
		Assert.Equal(-1, MyTouch.status[0].fingerId);
		// Real touches take the place of the mouse, and the touch's own fingerId is kept.
		Input.touches = new[] { new Touch { fingerId = 4, phase = TouchPhase.Began, position = screen } };
		Run(1);
		Assert.Equal(4, MyTouch.status[0].fingerId);
		Assert.Same(box, MyTouch.status[0].selectedGameObjectDown);
		Input.touches = new Touch[0];
		Run(1);
		Assert.Equal(-1, MyTouch.status[0].fingerId);
		// While the pointer is over UI, a press selects nothing.
		UnityEngine.EventSystems.EventSystem.current.pointerOverUI = true;
		Input.SetMouseButton(0, true);
		Run(1);
		Assert.Null(MyTouch.selectedGameObject);
	}

	[Fact]
	public void DebugLogLinesShowOnItsTextWhenVisible() {
		// The System object's text shows the debug lines; after one frame these include a line
		// starting "FLASH : ".
		GUIText log = GameObject.Find("System").GetComponent<GUIText>();
		Run(1);
		Assert.Contains("FLASH : ", log.text);
		Scene.Tap(1.5f, 2.5f);
		Assert.Contains("Here : Danger", log.text);
		// RemoveLog drops one line by its key, and ClearLog drops them all.
		Dbg.RemoveLog("Here");
		Assert.DoesNotContain("Here", log.text);
		Dbg.ClearLog();
		Assert.Equal(string.Empty, log.text);
		Dbg.IsVisible = false;
		// A line added while the log is hidden does not show once the log is visible again.
		Dbg.AddLog("Hidden", "x");
		Dbg.IsVisible = true;
		Assert.Equal(string.Empty, log.text);
		// DrawRect leaves GUI.color set to the colour it drew with.
		Dbg.DrawRect(new Rect(0, 0, 10, 10), new Color(0f, 1f, 0f));
		Assert.Equal(new Color(0f, 1f, 0f), GUI.color);
	}

	[Fact]
	public void MovieCursorFollowsTheMouseShowsThePressAndTakesAScreenshot() {
		Texture2D[] texs = { new Texture2D(4, 4), new Texture2D(4, 4) };
		MovieCursor cursor = Make("Cursor", c => c.GetComponent<MovieCursor>().texture = texs, typeof(GUITexture), typeof(MovieCursor)).GetComponent<MovieCursor>();
		GUITexture tex = cursor.GetComponent<GUITexture>();
		// With left shift held and the mouse pressed, the cursor follows the mouse: 320 by 480 on
		// a 640 by 960 screen is (0.5, 0.5). It shows the pressed texture and is nearly opaque.
		Input.SetKey(KeyCode.LeftShift, true);
		Input.mousePosition = new Vector3(320f, 480f, 0f);
		Input.SetMouseButton(0, true);
		Run(10);
		Near(new Vector3(0.5f, 0.5f, 0f), cursor.transform.position);
		Assert.Same(texs[1], tex.texture);
		Assert.InRange(tex.color.a, 0.9f, 1f);
		Input.SetMouseButton(0, false);
		Input.SetKey(KeyCode.LeftShift, false);
		// Once the button is released, the cursor fades to almost clear within 30 frames.
		Run(30);
		Assert.InRange(tex.color.a, 0f, 0.1f);
		// F takes a screenshot; the printed path follows the 19 characters of "Screenshot written
		// ".
		string shot = Output(() => Scene.Key(KeyCode.F)).Split('\n').First(l => l.StartsWith("Screenshot written ")).Substring(19);
		Assert.True(File.Exists(shot));
		File.Delete(shot);
	}

	[Fact]
	public void MemoryFiguresShowOnItsTexts() {
		MyMemory mem = Make("Memory", m => {
			for (int i = 0; i < 4; i++) Scene.Obj("Outline_" + i, m.transform, typeof(GUIText));
		}, typeof(GUIText), typeof(MyMemory)).GetComponent<MyMemory>();
		Run(1);
		// The text starts with used over heap kilobytes, grouped with commas, and a percentage,
		// followed by a total line; the fourth outline child shows the same text.
		Assert.Matches("^mono:[0-9,]+/[0-9,]+ kb\\([0-9.]+%\\)\ntotal:", mem.GetComponent<GUIText>().text);
		Assert.Equal(mem.GetComponent<GUIText>().text, mem.transform.GetChild(3).GetComponent<GUIText>().text);
	}

	[Fact]
	public void SleepViewDimsWhileTheBodyMovesAndRestoresWhenItSleeps() {
		foreach (Block b in Object.FindObjectsOfType<Block>()) Object.Destroy(b.gameObject);
		// The material has a tint property as well, so SleepView has both colours to change.
		Material mat = new Material("_TintColor");
		mat.color = new Color(0.8f, 0.6f, 0.4f, 1f);
		mat.SetColor("_TintColor", new Color(1f, 1f, 1f, 0.8f));
		GameObject body = Make("Body", b => {
			b.transform.position = new Vector3(0f, 3f, 0f);
			b.GetComponent<Renderer>().sharedMaterial = mat;
		}, typeof(Renderer), typeof(Rigidbody), typeof(BoxCollider), typeof(SleepView));
		// This is the renderer's own copy, so the shared mat keeps the original colours to compare
		// against.
		Material m = body.GetComponent<Renderer>().material;
		Run(3);
		// While the body falls its colour is halved, from 0.8, 0.6, 0.4 to 0.4, 0.3, 0.2, its
		// alpha goes to 0.5, and the tint's alpha is halved from 0.8 to 0.4.
		Assert.Equal(new Color(0.4f, 0.3f, 0.2f, 0.5f).ToString(), m.color.ToString());
		Assert.Equal(0.4f, m.GetColor("_TintColor").a, 3);
		// Once the body has landed with its centre at 0.5 and gone to sleep, both colours are back
		// to their original values.
		Run(60);
		Assert.True(body.GetComponent<Rigidbody>().IsSleeping());
		Assert.Equal(0.5f, body.transform.position.y, 3);
		Assert.Equal(mat.color.ToString(), m.color.ToString());
		Assert.Equal(0.8f, m.GetColor("_TintColor").a, 3);
	}

	[Fact]
	public void ParticleObjectIsRemovedWhenItsParticlesAreDone() {
		GameObject puff = Object.Instantiate(Resources.Load("Particle/TapSoil")) as GameObject;
		GameObject fire = Object.Instantiate(Resources.Load("Particle/IgniteFire")) as GameObject;
		// TapSoil is still there after 50 frames and is removed by 65, once its particles are
		// over. IgniteFire lasts until its emission is turned off and goes the frame after.
		Run(50);
		Assert.False(puff == null);
		Run(15);
		Assert.True(puff == null);
		Assert.False(fire == null);
		fire.GetComponent<ParticleSystem>().enableEmission = false;
		Run(1);
		Assert.True(fire == null);
	}
}
