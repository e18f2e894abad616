/*
 * Drives a GUITexture button that slides in from a spot just past its anchored corner, takes taps
 * while shown, and plays a color blink and a size wobble. Awake records the home and hidden
 * positions, Start sets the inset and touch area, and Update advances the slide and effects each
 * frame. CallEveryFrame and CallEveryCancelFrame take the wanted visibility, start slides, and
 * return true on the frame a tap pushes or, respectively, releases the button. mode runs NOP →
 * FADE_IN → INPUT → FADE_OUT → NOP, and taps are read only in INPUT.
 */
using UnityEngine;

public class CornerButton : MonoBehaviour {
	// //////////////////////////////////////////////////////////
	const float LIMIT_FADE = 0.5f;
	public enum MODE {
		NOP,
		FADE_IN,
		INPUT,
		FADE_OUT,
	}
	public Texture2D texturePush;
	public Texture2D textureRelease;

	public TextAnchor anchor = TextAnchor.MiddleCenter;
	public Vector2 size = new Vector2(64f, 64f);
	private bool buttonValue = false;

	Rect area;
	float maxSize;
	bool readyPush = false;
	
	public MODE mode;
	float count;

	public enum EFFECT {
		BUBBLE,
		SWELL,
	}
	bool sclEnabled;
	float sclCount;
	float sclLimit;
	public enum PHASE {
		START,
		NORMAL,
		FINAL,
	}
	PHASE sclPhase;
	float sclPhaseCount;
	float sclSpeed;
	Vector2 sclScale;
	EFFECT effect;

	Rect defaultRect;

	// Blink
	public bool blinking = false;
	bool blinkEnabled = false;
	Color colA, colB, colD;
	float blinkCount;
	float blinkLimit;
	PHASE blinkPhase;
	float blinkPhaseCount;
	float blinkSpeed;
	
	// //////////////////////////////////////////////////////////
	Vector3 posA, posB;

	GUITexture cmpTex;
	
	// //////////////////////////////////////////////////////////
	void Awake() {
		// キャッシュ
		cmpTex = GetComponent<GUITexture>();
		
		// ポジションキャッシュ
		posA = transform.position;
		
		// posB is the hidden spot, 0.1 of the screen past the anchored edge in viewport units;
		// MiddleCenter leaves posB equal to posA, so that button does not move while fading.
		switch (anchor) {
		case TextAnchor.LowerCenter:
			posB = posA + new Vector3(0f, -0.1f);
			break;
		case TextAnchor.LowerLeft:
			posB = posA + new Vector3(-0.1f, -0.1f);
			break;
		case TextAnchor.LowerRight:
			posB = posA + new Vector3(0.1f, -0.1f);
			break;
		case TextAnchor.MiddleCenter:
			posB = posA + new Vector3(0f, 0f);
			break;
		case TextAnchor.MiddleLeft:
			posB = posA + new Vector3(-0.1f, 0f);
			break;
		case TextAnchor.MiddleRight:
			posB = posA + new Vector3(0.1f, 0f);
			break;
		case TextAnchor.UpperCenter:
			posB = posA + new Vector3(0f, 0.1f);
			break;
		case TextAnchor.UpperLeft:
			posB = posA + new Vector3(-0.1f, 0.1f);
			break;
		case TextAnchor.UpperRight:
			posB = posA + new Vector3(0.1f, 0.1f);
			break;
		}
		
		// 画面範囲外
		transform.position = posB;
	}
	
	// //////////////////////////////////////////////////////////
	void Start() {
		// Runs after Awake, so posA is already known when the touch area is built.
		SetArea(size, maxCentimeter);
	}
	
	// //////////////////////////////////////////////////////////
	void Update() {
		// 非表示
		if (!cmpTex.enabled) {
			// While the texture is hidden, slides and effects stay frozen instead of advancing.
			return;
		}

		// 点滅エフェクト
		if (blinkEnabled) {
			Update_Blink();
		}

		// スケールエフェクト
		if (sclEnabled) {
			Update_Scale();
		}

		switch (mode) {
			case MODE.NOP:
				break;
			case MODE.FADE_IN:
				Update_FadeIn();
				break;
			case MODE.INPUT:
				break;
			case MODE.FADE_OUT:
				Update_FadeOut();
				break;
		}
	}
	
	// ////////////////////
	void Update_FadeIn() {
		// カウント
		count += Time.deltaTime;
		
		// 上限
		if (LIMIT_FADE <= count) {
			count = LIMIT_FADE;
			mode = MODE.INPUT;
		}
		
		// count / LIMIT_FADE runs 0 to 1 over 0.5 s, and SmoothStep eases from the hidden spot to
		// home.
		float tmpX = Mathf.SmoothStep(posB.x, posA.x, count / LIMIT_FADE);
		float tmpY = Mathf.SmoothStep(posB.y, posA.y, count / LIMIT_FADE);
		transform.position = new Vector3(tmpX, tmpY, 0f);
	}
	
	// ////////////////////
	void Update_FadeOut() {
		// カウント
		count += Time.deltaTime;
		
		// 上限
		if (LIMIT_FADE <= count) {
			count = LIMIT_FADE;
			mode = MODE.NOP;
		}
		
		float tmpX = Mathf.SmoothStep(posA.x, posB.x, count / LIMIT_FADE);
		float tmpY = Mathf.SmoothStep(posA.y, posB.y, count / LIMIT_FADE);
		transform.position = new Vector3(tmpX, tmpY, 0f);
	}

	// ////////////////////
	void Update_Blink() {
		// PingPong(blinkCount, 1) goes 0→1→0 every 2 units of blinkCount, so at speed 3 the color
		// swings between colA and colB every 2/3 s.
		float x = Mathf.Lerp(colA.r, colB.r, Mathf.PingPong(blinkCount, 1f));
		float y = Mathf.Lerp(colA.g, colB.g, Mathf.PingPong(blinkCount, 1f));
		float z = Mathf.Lerp(colA.b, colB.b, Mathf.PingPong(blinkCount, 1f));
		float l = Mathf.Lerp(colA.a, colB.a, Mathf.PingPong(blinkCount, 1f));

		Color col = new Color(x, y, z, l);
		
		switch (blinkPhase) {
		// START blends from colD, the color saved by Blink, into the wave over 1/blinkSpeed
		// seconds; FINAL blends back to colD the same way and then turns blinking off.
		case PHASE.START:
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			col = new Color(Mathf.Lerp(colD.r, x, blinkPhaseCount),
			                Mathf.Lerp(colD.g, y, blinkPhaseCount),
			                Mathf.Lerp(colD.b, z, blinkPhaseCount),
			                Mathf.Lerp(colD.a, l, blinkPhaseCount)
			                );
			if (1f <= blinkPhaseCount) {
				blinkPhase = PHASE.NORMAL;
			}
			break;
		case PHASE.NORMAL:
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			
			// 上限
			if (blinkLimit <= blinkPhaseCount) {
				BlinkStop();
			}
			break;
		case PHASE.FINAL:
			blinkPhaseCount += Time.deltaTime * blinkSpeed;
			col = new Color(Mathf.Lerp(x, colD.r, blinkPhaseCount),
			                Mathf.Lerp(y, colD.g, blinkPhaseCount),
			                Mathf.Lerp(z, colD.b, blinkPhaseCount),
			                Mathf.Lerp(l, colD.a, blinkPhaseCount)
			                );
			if (1f <= blinkPhaseCount) {
				blinkEnabled = false;
			}
			break;
		}
		
		cmpTex.color = col;

		blinkCount += Time.deltaTime * blinkSpeed;
	}

	// ////////////////////
	void Update_Scale() {
		float mlt = 1f;
		// Wobble at 9 radians per unit of sclCount with sclScale as amplitude. SWELL moves both
		// axes together; BUBBLE uses cosine for Y, so Y is widest while X is at rest.
		float varX = Mathf.Sin(sclCount * 9f) * 1f * mlt * sclScale.x;
		float varY = 0f;
		switch (effect) {
		case EFFECT.BUBBLE:
			varY = Mathf.Cos(sclCount * 9f) * 1f * mlt * sclScale.y;
			break;
		case EFFECT.SWELL:
			varY = Mathf.Sin(sclCount * 9f) * 1f * mlt * sclScale.y;
			break;
		}
		
		// START ramps the amplitude up from 0 and FINAL ramps it down to 0, each over 1/sclSpeed
		// seconds; NORMAL runs at full amplitude until sclPhaseCount reaches sclLimit.
		switch (sclPhase) {
		case PHASE.START:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			varX *= sclPhaseCount;
			varY *= sclPhaseCount;
			if (1f <= sclPhaseCount) {
				sclPhase = PHASE.NORMAL;
			}
			break;
		case PHASE.NORMAL:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			// 上限
			if (sclLimit <= sclPhaseCount) {
				ScaleEffectStop();
			}
			break;
		case PHASE.FINAL:
			sclPhaseCount += Time.deltaTime * sclSpeed;
			varX *= 1f - sclPhaseCount;
			varY *= 1f - sclPhaseCount;
			if (1f <= sclPhaseCount) {
				sclEnabled = false;
			}
			break;
		}
		
		// Offsets become scale factors around 1; with the 0.15 amplitude used by Push and Release,
		// each side ranges from 0.85 to 1.15 times defaultRect.
		varX += 1f;
		varY += 1f;

		// Centered by default; left or lower anchors keep defaultRect's left or bottom edge, and
		// right or upper anchors pin the right or top edge at the position, so the button grows
		// away from its corner.
		float dx = -defaultRect.width * varX / 2f, dy = -defaultRect.height * varY / 2f;
		float width = defaultRect.width * varX;
		float height = defaultRect.height * varY;

		if (anchor == TextAnchor.MiddleLeft ||
			anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.LowerLeft) {
			dx = defaultRect.x;
		}
		else if (anchor == TextAnchor.MiddleRight ||
			anchor == TextAnchor.UpperRight ||
			anchor == TextAnchor.LowerRight) {
			dx = -defaultRect.width * varX;
		}

		if (anchor == TextAnchor.LowerCenter ||
			anchor == TextAnchor.LowerLeft ||
			anchor == TextAnchor.LowerRight) {
			dy = defaultRect.y;
		}
		else if (anchor == TextAnchor.UpperCenter ||
			anchor == TextAnchor.UpperLeft ||
			anchor == TextAnchor.UpperRight) {
			dy = -defaultRect.height * varY;
		}

		cmpTex.pixelInset = new Rect(dx, dy, width, height);
		
		sclCount += Time.deltaTime * sclSpeed;
	}
	
	// ////////////////////
	public void SetArea(Vector2 sz, float cm) {
		// サイズセット
		size = sz;
		maxSize = cm;

		// Release runs first so defaultRect and area come from the released texture's inset.
		Release();

		// デフォルトのRectをキャプチャー
		defaultRect = cmpTex.pixelInset;

		// タッチ範囲セット
		area = new Rect(posA.x + cmpTex.pixelInset.x / Screen.width,
		                posA.y + cmpTex.pixelInset.y / Screen.height,
						cmpTex.pixelInset.width / Screen.width,
						cmpTex.pixelInset.height / Screen.height);
	}

	// ////////////////////
	public void Blink(Color ca, Color cb, float spd, float lmt) {
		// 有効化
		blinkEnabled = true;

		blinkCount = 0f;

		// 最大値
		blinkLimit = lmt;
		
		// フェースの初期化
		blinkPhaseCount = 0f;
		blinkPhase = PHASE.START;
		
		// 加算速度
		blinkSpeed = spd;
		
		// The color at the moment of the call is where START begins and where FINAL returns.
		colD = cmpTex.color;
		colA = ca;
		colB = cb;
	}

	// ////////////////////
	public void BlinkStop() {
		blinkPhase = PHASE.FINAL;
		blinkPhaseCount = 0f;
	}

	// ////////////////////
	public float maxCentimeter = 1.5f;
	
	// ////////////////////
	public void Swell(Vector2 param, float spd, float lmt, bool flgRapid) {
		ScaleEffect(EFFECT.SWELL, param, spd, lmt, flgRapid);
	}
	
	// ////////////////////
	public void Bubble(Vector2 param, float spd, float lmt, bool flgRapid) {
		ScaleEffect(EFFECT.BUBBLE, param, spd, lmt, flgRapid);
	}
	
	// ////////////////////
	void ScaleEffect(EFFECT eff, Vector2 param, float spd, float lmt, bool flgRapid) {
		// 形状
		effect = eff;

		// 有効化
		sclEnabled = true;

		sclCount = 0f;
		
		sclLimit = lmt;
		
		// フェースの初期化
		sclPhaseCount = 0f;
		// flgRapid skips the ramp-up. Push and Release pass speed 4, limit 1 and rapid, giving
		// 0.25 s of full wobble and then 0.25 s of fade.
		sclPhase = flgRapid ? PHASE.NORMAL : PHASE.START;
		
		// 加算速度
		sclSpeed = spd;
		
		// スケール倍率（ダウンのみ指定）
		sclScale = param;
	}
	
	// ////////////////////
	public void ScaleEffectStop() {
		sclPhase = PHASE.FINAL;
		sclPhaseCount = 0f;
	}
	
	// ////////////////////
	public bool CallEveryFrame(bool enabled) {
		// きらめき
		if (blinking && !blinkEnabled) {
			// While no blink runs, blinkCount doubles as a countdown. At 0 a white-to-white blink
			// starts, a pulse from the current color to white and back. The countdown is then set
			// to 5–8 s, the blink adds to it as it runs, and whatever is left becomes the next
			// wait.
			blinkCount -= Time.deltaTime;
			if (blinkCount <= 0f) {
				Blink(new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 1f), 3f, 0.5f);
				blinkCount = Random.Range(5f, 8f);
			}
		}
		
		// 表示
		if (enabled &&
			mode != MODE.FADE_IN && mode != MODE.INPUT) {
			FadeIn();
		}
		// 非表示
		else if (!enabled &&
				 mode != MODE.FADE_OUT && mode != MODE.NOP) {
			FadeOut();
		}
		
		// 入力中のみ
		if (mode == MODE.INPUT) {
			// Push済みなら無視
			if (buttonValue) {
				return false;
			}
			return CallEveryCancelFrame(enabled, false);
		}

		return false;
	}

	// ////////////////////
	public bool CallEveryCancelFrame(bool enabled) {
		// 表示
		if (enabled &&
			mode != MODE.FADE_IN && mode != MODE.INPUT) {
			FadeIn();
		}
		// 非表示
		else if (!enabled &&
				 mode != MODE.FADE_OUT && mode != MODE.NOP) {
			FadeOut();
		}
		
		// 入力中のみ
		if (mode == MODE.INPUT) {
			// Pushから復帰（離す）
			if (!buttonValue) {
				return false;
			}
			return CallEveryCancelFrame(enabled, true);
		}

		return false;
	}
	
	// ////////////////////
	bool CallEveryCancelFrame(bool enabled, bool flgCancel) {
		// インプット
		if (Input.GetMouseButtonDown(0) && readyPush) {
			readyPush = false;
			
			// タップチェック
			Vector2 getPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			if (area.Contains(getPos)) {
				if (flgCancel) {
					Release();
				}
				else {
					Push();
				}
				return true;
			}
		}
		// 復帰
		if (!Input.GetMouseButton(0)) {
			readyPush = true;
		}

		return false;
	}
	
	// ////////////////////
	public void CallDispOnly(bool enabled) {
		// Shows or hides at once at the home spot, without changing mode.
		cmpTex.enabled = enabled;
		transform.position = posA;
	}
	
	// ////////////////////
	public void Push() {
		cmpTex.texture = texturePush;
		// The inset is rebuilt from size.y and maxSize; defaultRect is not updated here, so the
		// wobble still scales the rect captured in SetArea.
		cmpTex.pixelInset = MUI.GetGuiPixelInsetAdjustH((int)size.y, anchor, maxSize);
		buttonValue = true;
		Swell(new Vector2(0.15f, 0.15f), 4f, 1f, true);
	}
	
	// ////////////////////
	public void Release() {
		cmpTex.texture = textureRelease;
		cmpTex.pixelInset = MUI.GetGuiPixelInsetAdjustH((int)size.y, anchor, maxSize);
		cmpTex.enabled = true;
		buttonValue = false;
		Swell(new Vector2(0.15f, 0.15f), 4f, 1f, true);
	}
	
	// ////////////////////
	public void FadeIn() {
		// 速攻タッチを防止
		if (mode == MODE.FADE_IN || mode == MODE.INPUT) {
			return;
		}
		mode = MODE.FADE_IN;
		count = 0f;
		gameObject.SetActive(true);
	}
	
	// ////////////////////
	public void FadeOut() {
		// 速攻タッチを防止
		if (mode == MODE.FADE_OUT || mode == MODE.NOP) {
			return;
		}
		// The GameObject stays active; once the slide ends, mode is NOP and the button rests at
		// posB.
		mode = MODE.FADE_OUT;
		count = 0f;
	}
}
