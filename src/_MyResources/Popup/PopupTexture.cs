/*
 * Animates a GUITexture popup over its lifetime. Set sizes it from the screen and texture aspect,
 * stores start and end positions and prepares the starting scale and alpha. It also names the
 * object so a repeated id can be detected. Each Update moves the popup from start to end and
 * applies start, middle and final effects picked by bit flags, plus optional colour blinking. It
 * destroys the object once limitTime whole seconds have passed. SetTime, SetDistance, SetEffect
 * and SetBlink overwrite the inspector values, and Set calls them itself when useEdit is false.
 */
using UnityEngine;
public class PopupTexture : MonoBehaviour {
	// - パブリック変数
	//== エフェクト列挙 ==
	public enum EFFECT {
		NOP       =  0,
		INSTANT   =  1,
		ZOOM      =  2,
		SWELL     =  4,
		BUBBLE    =  8,
		FADE      = 16,
		BLINK     = 32,

		FADE_ZOOM  = FADE | ZOOM,
		FADE_SWELL = FADE | SWELL,
		BUBBLE_SWELL = BUBBLE | SWELL,
		BUBBLE_BLINK  = BUBBLE | BLINK,
		SWELL_BLINK    = SWELL | BLINK,
		BUBBLE_SWELL_BLINK = BUBBLE | SWELL | BLINK,

		_SCALE_ZERO =  SWELL | ZOOM,
	};
	// ---

	public EFFECT effectStart = 0;							// (プロパティ)表示用エフェクト
	public EFFECT effectMove  = 0;							// (プロパティ)表示中エフェクト

	public bool  useEdit       = true;
	public float limitTime     = 5.00f;						// 有効時間
	public float holdTime      = 1.00f;						// 保持秒数
	public MOVE  moveModeX     = MOVE.SMOOTH;					// 移動方法X
	public MOVE  moveModeY     = MOVE.SMOOTH;					// 移動方法Y
	public Vector2 moveDistance= new Vector2(0, 0.05f);		// 移動距離
	public EFFECT effectFinal  = EFFECT.FADE;				// 表示終了エフェクト
	/// <summary>
	/// Index 0 scales the start SWELL frequency, 1 scales the middle BUBBLE/SWELL amplitude and 2
	/// scales the final SWELL frequency.
	/// </summary>
	public Vector2[] effectParam = new Vector2[]{new Vector2(1,1), new Vector2(1,1), new Vector2(1,1)};
	public Color colA       = new Color(1,1,1);				// ブリンクエフェクト色Ａ
	public Color colB       = new Color(0.5f,0.5f,0.5f);	// ブリンクエフェクト色Ｂ
	public float blinkSpeed = 1f;							// ブリンクエフェクト速度
	public enum MOVE {
		STRAIGHT,
		SMOOTH,
	};

	// ---
	private Vector2 startPos;								// [MEMO]キャラ作成時メモ用
	private Vector2 finalPos;								// [MEMO]キャラ作成時メモ用
	private	float	zOrder;									// [MEMO]キャラ作成時メモ用
	private	Vector2	defaultScale;							// [MEMO]キャラ作成時メモ用
	private	float	count;									// エフェクト計測カウンタ
	private float pongCount = 0;							// ブリンク計測カウンタ
	private GUITexture cmpTex;								// 参照キャッシュ
	// ---

	// - Unity標準関数
	void Awake() {
		cmpTex = (GUITexture)this.GetComponent("GUITexture");
	}

	void Update () {
		// -- マイナス計測は全機能を無視
		if (count < 0) { return; }

		// Floor of count before this frame's increment. With limitTime 5, a count of 4.99 gives 4
		// and the popup stays; the first frame that sees 5.0 or more destroys it.
		int chkTime = (int)Mathf.Floor(count);
		float px=0, py=0;

		// Movement spans limitTime minus holdTime. With 5 and 1 it reaches finalPos at 4 s; Lerp
		// and SmoothStep clamp rate, so the popup holds there for the last second.
		float rate = count / (limitTime - holdTime);
		switch(moveModeX) {
		  case MOVE.STRAIGHT: px = Mathf.Lerp(   startPos.x, finalPos.x, rate);  break;
		  case MOVE.SMOOTH:   px = Mathf.SmoothStep(startPos.x, finalPos.x, rate);  break;
		}
		switch(moveModeY) {
		  case MOVE.STRAIGHT: py = Mathf.Lerp(   startPos.y, finalPos.y, rate);  break;
		  case MOVE.SMOOTH:   py = Mathf.SmoothStep(startPos.y, finalPos.y, rate);  break;
		}
		this.transform.position = new Vector3(px, py, zOrder);
		
		// Phases are tenths of the lifetime. With limitTime 5, the start effects run over 0 to 0.5
		// s, the final ones over 4.5 to 5 s and the middle ones between. rate*10 maps each edge
		// phase to 0..1.
		rate = count / (limitTime);
		if (rate <= 0.1f) {					// ◎　表示エフェクト
			if ((effectStart & EFFECT.FADE) == EFFECT.FADE) { cmpTex.color = new Color(cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, Mathf.SmoothStep(0, 1, rate*10)); };
			if ((effectStart & EFFECT.ZOOM) == EFFECT.ZOOM) {
				this.transform.localScale = new Vector3(
					Mathf.SmoothStep(0, defaultScale.x, rate*10),
					Mathf.SmoothStep(0, defaultScale.y, rate*10),
					1);
			}
			if ((effectStart & EFFECT.SWELL) == EFFECT.SWELL) {
				// The wobble amplitude is 3 times the default scale and fades linearly to 0 at
				// rate 0.1. Sin and cos keep the axes out of phase: at rate 0, w is 0 and h is
				// 3*defaultScale.y. If ZOOM is also set, this overwrites its scale.
				float w = defaultScale.x * Mathf.Sin(rate*36  * effectParam[0].x) * 3 * (0.1f - rate)/0.1f;
				float h = defaultScale.y * Mathf.Cos(rate*36   * effectParam[0].y) * 3 * (0.1f - rate)/0.1f;
				this.transform.localScale = new Vector3(
					Mathf.SmoothStep(0, defaultScale.x, rate*10) + w,
					Mathf.SmoothStep(0, defaultScale.y, rate*10) + h,
					1);
			}
		} else
		if (0.9f <= rate) {					// ◎　終了エフェクト
			if ((effectFinal & EFFECT.FADE) == EFFECT.FADE) { cmpTex.color = new Color(cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, Mathf.SmoothStep(1, 0, (rate-0.9f)*10)); };
			if ((effectFinal & EFFECT.ZOOM) == EFFECT.ZOOM) {
				this.transform.localScale = new Vector3(
					Mathf.SmoothStep(defaultScale.x, 0, (rate-0.9f)*10),
					Mathf.SmoothStep(defaultScale.y, 0, (rate-0.9f)*10),
					1);
			}
			if ((effectFinal & EFFECT.SWELL) == EFFECT.SWELL) {
				// This mirrors the start wobble: the amplitude grows from 0 at rate 0.9 to 3 times
				// scale at rate 1, using 1-rate as the phase.
				float w = defaultScale.x * Mathf.Sin((1-rate)*36 * effectParam[2].x) * 3 * (rate-0.9f)/0.1f;
				float h = defaultScale.y * Mathf.Cos((1-rate)*36 * effectParam[2].y) * 3 * (rate-0.9f)/0.1f;
				this.transform.localScale = new Vector3(
					Mathf.SmoothStep(defaultScale.x, 0, (rate-0.9f)*10) + w,
					Mathf.SmoothStep(defaultScale.y, 0, (rate-0.9f)*10) + h,
					1);
			}
		} else
		if ((0.1f < rate)&&(rate < 0.9f)) {	// ◎　表示中エフェクト
			if ((effectMove & EFFECT.BUBBLE) == EFFECT.BUBBLE) {
				float Strength = 1;
				// Strength fades in over rate 0.1 to 0.2 and out over 0.8 to 0.9, so the ±10%
				// wobble, times effectParam[1], starts and ends smoothly.
				if (rate <= 0.2f) { Strength = Mathf.SmoothStep(0, 1, (rate-0.1f)*10); }
				if (0.8f <= rate) { Strength = Mathf.SmoothStep(1, 0, (rate-0.8f)*10); }
				float w = 1 + Mathf.Sin(rate*36 * 1) * 0.1f * Strength * effectParam[1].x;
				float h = 1 + Mathf.Cos(rate*36 * 1) * 0.1f * Strength * effectParam[1].y;
				this.transform.localScale = new Vector3(defaultScale.x * w,defaultScale.y * h,1);
			}
			if ((effectMove & EFFECT.SWELL) == EFFECT.SWELL) {
				float Strength = 1;
				if (rate <= 0.2f) { Strength = Mathf.SmoothStep(0, 1, (rate-0.1f)*10); }
				if (0.8f <= rate) { Strength = Mathf.SmoothStep(1, 0, (rate-0.8f)*10); }
				float w = 1 + Mathf.Sin(rate*36 * 1) * 0.1f * Strength * effectParam[1].x;
				// SWELL uses sin on both axes, so it scales uniformly, while BUBBLE uses sin and
				// cos. When both are set, SWELL runs later and wins.
				float h = 1 + Mathf.Sin(rate*36 * 1) * 0.1f * Strength * effectParam[1].y;
				this.transform.localScale = new Vector3(defaultScale.x * w,defaultScale.y * h,1);
			}
			// The middle FADE lowers alpha from 1 to 0 across rate 0.1 to 0.9.
			if ((effectMove & EFFECT.FADE) == EFFECT.FADE) { cmpTex.color = new Color(cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, Mathf.SmoothStep(1, 0, (rate-0.1f)/(0.8f))); };
		}

		if ((effectMove & EFFECT.BLINK) == EFFECT.BLINK) {	// ◎　常時エフェクト
			// PingPong moves 0→1→0 every 2 units of pongCount, so with blinkSpeed 1 one A→B→A
			// cycle takes 2 s. Alpha is kept, so blinking and fading combine.
			float r = Mathf.Lerp(colA.r, colB.r, Mathf.PingPong(pongCount, 1));
			float g = Mathf.Lerp(colA.g, colB.g, Mathf.PingPong(pongCount, 1));
			float b = Mathf.Lerp(colA.b, colB.b, Mathf.PingPong(pongCount, 1));
			pongCount += Time.deltaTime * blinkSpeed;
			cmpTex.color = new Color(r,g,b,cmpTex.color.a);	
		}
		
		// -- エフェクト計測カウンタを加算
		count += Time.deltaTime;

		// -- 有効時間を過ぎたら 消滅
		if (limitTime <= chkTime) {
			Object.Destroy(this.gameObject);
		}
	}

	public PopupTexture Set(Vector2 pos, Texture2D tex, int id, bool flgFrc) { if (id != -1) {
		// -- 表示IDチェック
		GameObject check = GameObject.Find("Popup_" + id.ToString());
		// If a popup with this id exists, the new one destroys itself and returns null unless
		// flgFrc is set, in which case the old one is destroyed. Callers must handle null.
		if (check != null) { if (flgFrc == false) { Object.Destroy(this.gameObject); return null;	} else { Object.Destroy(check); }}
	}
// Height scale = width scale × screen aspect × texture height/width, which keeps the texture's
// shape. For example, 0.2 on 1920x1080 with a 256x128 texture gives 0.2×1920/1080×0.5 ≈ 0.178.
float adjust = (this.transform.localScale.x * Screen.width)/Screen.height;
adjust *= (tex.height / (float)tex.width);		// テクスチャの比率に応じて高さを調整する
		defaultScale = new Vector2(this.transform.localScale.x, adjust);		// [MEMO]作成時のスケール値を保存
    	this.transform.localScale = defaultScale;
    	
		startPos = pos;									// [MEMO]作成時の表示位置を保存
		count = 0;										// エフェクトカウンタをリセット
	
		// These fixed values replace the inspector settings: 5 s life, 1 s hold, a rise of 0.05,
		// and a fade-out. SetEffect also resets effectParam to (1,1).
		if (useEdit == false) {							// 仕様変更／キャラの名前＋Createメソッドで値をセットするのを廃止
			SetTime(5.0f, 1);							// 有効時間 ５秒：保持時間１秒
			SetDistance(new Vector2(0, 0.05f), MOVE.SMOOTH, MOVE.SMOOTH);			// 表示位置／補完の種類
			SetEffect(EFFECT.INSTANT, EFFECT.NOP, EFFECT.FADE);	// エフェクト指定
		} else {
			// finalPos is recomputed here, so a SetDistance call made before Set is overwritten.
			// Calls made after Set still take effect.
			finalPos = startPos + moveDistance;			// ，［移動距離］から実際の座標を算出
		}
		zOrder = 1;							// [MEMO]zOrderは強制で前へ

		// Later Set calls with the same id search for this exact name.
		this.name = "Popup" + ((id == -1) ? "" : "_" + id.ToString());											// キャラ名称整形
		cmpTex.texture     = tex;											// テクスチャを設定
		
		// The Vector2 gives z 0 until the first Update applies zOrder.
		this.transform.position = startPos;									// 静止画像作成初期表示位置

        // Either SWELL or ZOOM starts the popup at zero scale, so it does not appear at full size
        // before the start effect runs.
        if ((effectStart & EFFECT._SCALE_ZERO) != 0) {								// SWELL/ZOOM用　
        	this.transform.localScale = Vector3.zero;							// エフェクトの表示初期スケール
        }
        if ((effectStart & EFFECT.FADE)       ==  EFFECT.FADE      ) {			// FADE用　
			cmpTex.color = new Color(cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, 0);	// エフェクトの表示初期カラー
		}

		return this;		// [MEMO]deleteprefpinナドで利用
	}
	public PopupTexture Set(Vector2 pos, Texture2D tex) { return Set( pos, tex, -1, false ); }	// 【オーバーロード】引数が少ない場合　IDを指定しない

	public PopupTexture Set3D(Vector3 vec, Texture2D tex, int id, bool flgFrc) { 			// WorldPositionからViewPortの座標の算出
		// Viewport coordinates run from 0 to 1; the Vector2 conversion drops the depth value.
		Vector2 pos = Camera.main.WorldToViewportPoint(vec);	
		return Set(pos, tex, id, flgFrc);
	}
	public PopupTexture Set3D(Vector3 vec, Texture2D tex) { 			// WorldPositionからViewPortの座標の算出、引数が少ない場合　IDを指定しない
		Vector2 pos = Camera.main.WorldToViewportPoint(vec);	
		return Set(pos, tex, -1, false);
	}

	// ---
	public void SetTime(float lim, float hld) {					// ◎　有効時間をセット
		limitTime = lim;
		holdTime  = hld;
	}

	public void SetDistance(Vector2 vec, MOVE mx, MOVE my) {	// ◎　表示位置をセット
		moveModeX = mx;			// 移動方法
		moveModeY = my;			// 移動方法
		finalPos = startPos + vec;							// ，移動距離から表示終了位置を算出
	}

	public void SetEffect(EFFECT start, EFFECT move, EFFECT final, Vector2 par0, Vector2 par1, Vector2 par2) {	// ◎　エフェクトをセット
		effectStart = start;
		effectMove  = move;
		effectFinal = final;
		effectParam[0] = par0;
		effectParam[1] = par1;
		effectParam[2] = par2;

        // Called after Set, this makes the popup transparent again. It only fades back in if count
        // is still in the first tenth of the lifetime.
        if ((effectStart & EFFECT.FADE) == EFFECT.FADE) {			// 表示初期色を透明にする
			cmpTex.color = new Color(cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, 0);
		}
	}

	public void SetEffect(EFFECT start, EFFECT move, EFFECT final) {	// ◎　エフェクトをセット
		SetEffect( start, move, final, new Vector2(1,1), new Vector2(1,1), new Vector2(1,1));
	}

	public void SetBlink(Color ca, Color cb, float spd) {		// ◎　色点滅エフェクトをセット
 		pongCount = 0;
 		// BLINK is added with OR, so existing middle effects stay. Resetting pongCount restarts
 		// the blink at colA.
 		effectMove |= EFFECT.BLINK;
		colA = ca;
		colB = cb;
		blinkSpeed = spd;
	}
}
