/*
 * Drives a UI panel through a standby, fade-in, input and fade-out cycle and reports which button
 * the player pressed. Setup parses a list of button specs, clones a template button for each row,
 * wires each button's click to OnCLick with its index, and then starts the fade-in. Each frame,
 * Update advances the fade, then any Move/Rotate/Zoom tween, then the idle wobble effects. OnCLick
 * stores a press only in INPUT mode, and GetPushButton and MenuUpdate read that press and clear
 * it. Localized images and texts are captured in Awake and Start, and ReAwake and ReStart reapply
 * them when Fade sees that the language has changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCanvas : MonoBehaviour
{
	/// <summary>
	/// Seconds the panel must stay in INPUT before a "ScreenCancel" click is accepted; cancelCount
	/// counts up to this from zero each time a fade-in completes.
	/// </summary>
	private	const float	SCREEN_CANCEL_DELAY = 1.5f;

	/// <summary>
	/// Update dispatches on this. FADE_IN ends in INPUT; FADE_OUT ends in STANDBY with the object
	/// deactivated or destroyed.
	/// </summary>
	public enum MODE
	{
		STANDBY,
		FADE_IN,
		INPUT,
		FADE_OUT,
	}

	public enum FADE_EFFECT
	{
		NOP,
		ZOOM,
		POPUP,
	}

	/// <summary>
	/// Bit flags that Update tests one by one, so SWING_BUBBLE (1|2) and SWING_SWELL (1|4) run two
	/// effects together.
	/// </summary>
	public enum EFFECT
	{
		NOP			= 0,
		SWING		= 1,
		BUBBLE		= 2,
		SWELL		= 4,

		SWING_BUBBLE	= 3,
		SWING_SWELL		= 5,
	};

	/// <summary>
	/// Flags OR'ed in by Move, Rotate and Zoom so that several tweens can run on one shared timer.
	/// </summary>
	public	enum TRANS
	{
		NOP			= 0,
		MOVE		= 1,
		ROTATE		= 2,
		ZOOM		= 4,
	}

	/// <summary>
	/// Chosen from a button spec's first character in Setup; LEFT_RIGHT is 3, so both the left and
	/// right icon branches fire for it.
	/// </summary>
	enum	ICON
	{
		NON			= 0,
		LEFT		= 1,
		RIGHT		= 2,
		CENTER		= 4,
		LEFT_RIGHT	= 3,
	}

	public	bool		dialogMode		= false;
	public	EFFECT		effect			= EFFECT.NOP;
	public	MyButton.EFFECT		buttonEffect	= MyButton.EFFECT.NONE;
	public	GameObject[]		changeShareIcon;
	public	MODE		mode			= MODE.STANDBY;
	/// <summary>
	/// Last slider value accepted by OnValueChanged in INPUT mode; it is not cleared when read.
	/// </summary>
	public	float		lastValue		= 0.0f;
	/// <summary>
	/// Set at the end of the first Setup. Later Setup calls only restart the fade-in and keep the
	/// buttons built the first time.
	/// </summary>
	bool		isReady			= false;
	/// <summary>
	/// Elapsed fade time, clamped to termFadeIn or termFadeOut; Fade presets it to the full term
	/// for instant transitions.
	/// </summary>
	float		count			= 0;
	public	bool		withDestroy	= false;
	public	bool		doLocalize	= true;
	public	bool		removeNeedless	= true;

	float cancelCount;

	//モーション用
	public		TRANS		transMode		= TRANS.NOP;
	Vector3		posFr;
	Vector3		posTo;
	Vector3		sclFr;
	Vector3		sclTo;
	Vector3		angFr;
	Vector3		angTo;
	/// <summary>
	/// One duration and one elapsed time shared by all active tweens. Each Move, Rotate or Zoom
	/// call resets both, which restarts any tween already running.
	/// </summary>
	float		termTtans		= 0.0f;
	float		countTrans		= 0.0f;
	//フェード用
	public		float		termFadeIn		= 0.5f;
	public		float		termFadeOut		= 0.5f;
	public		FADE_EFFECT	fadeEffect		= FADE_EFFECT.ZOOM;
	public		float		ScaleFadeIn		= 1.0f;
	/// <summary>
	/// The zoom fade scales from ScaleFadeOut (1.2) down to ScaleFadeIn (1.0) while appearing, and
	/// back up while disappearing.
	/// </summary>
	public		float		ScaleFadeOut	= 1.2f;
	GameObject	objPanel		= null;
	RectTransform	cmpTraPnl		= null;
	GameObject	objImage		= null;
	RectTransform	cmpTraImg		= null;
	LayoutElement	cmpLayElm		= null;
	float				sizeTextureW;
	float				sizeTextureH;
	Image		imgFade			= null;
	/// <summary>
	/// Original colour of the optional FadePanel; fades change only its alpha, up to half opacity.
	/// </summary>
	Color		fadeColor;
	/// <summary>
	/// Base panel scale written at the start of each frame's effects. Fades and the Zoom tween
	/// update it so the wobble effects oscillate around the current size.
	/// </summary>
	Vector3		defaultScale	= Vector3.one;
	CanvasGroup	canGrp			= null;
	//イベント
	public	string	lastPushButton	= string.Empty;
	/// <summary>
	/// Parallel to buttonName; a slot stays null when no child of that name exists, and every
	/// ButtonXxxAll loop skips null slots.
	/// </summary>
	MyButton[]	scrButton;
	/// <summary>
	/// Ever-growing time used as the phase for the swing, bubble and swell effects.
	/// </summary>
	float	cntEff		= 0.0f;

	public	RawImage[]		localizeImage		= new RawImage[0];
	public	string[]		localizeFolder		= new string[0];
	/// <summary>
	/// Original texture names, kept so ReAwake can rebuild the localized resource names after the
	/// textures have been swapped.
	/// </summary>
	string[]		localizeImageLabel		= new string[0];
	Text[]		localizeText		= new Text[0];
	/// <summary>
	/// Parallel to localizeText: each entry is the text a Text component held when first found,
	/// used as the lookup key for every later translation.
	/// </summary>
	string[]		localizeTextLabel		= new string[0];
	SystemLanguage		lastLanguage;

	/// <summary>
	/// Child names whose MyButton components are collected in Awake; each name's position is its
	/// index in scrButton.
	/// </summary>
	string[] buttonName = new string[]{
		"LeaderBoard",
		"Achievements",
		"GooglePlus",
		"MyAdBanner",
		"MuteSound",
		"MuteMusic",
		"Help",
		"Share",
		"ShareSNS",
		"ShareUnder",
		"ShareUnderSNS",
		"Review",
		"Video",
		"Setting",
		"Cancel",
 		"MuteNotification",
		"Pulldown",
		"Language",
		"InitSave",
	};
	// ------------------------------------------------------------------------
	// Start
	// ------------------------------------------------------------------------
	void Awake()
	{
		objPanel	= transform.FindChild("Panel").gameObject;
		cmpTraPnl	= objPanel.GetComponent<RectTransform>();
		canGrp		= objPanel.GetComponent<CanvasGroup>();
		// The panel starts invisible and stays so until a fade raises the alpha.
		canGrp.alpha		= 0;

		scrButton	= new MyButton[buttonName.Length];
		for(int i=0; i<buttonName.Length; ++i)
		{
			GameObject	obj	= this.gameObject.GetChildFromAll(buttonName[i]);
			if(obj != null)
			{
				scrButton[i]	= obj.GetComponent<MyButton>();
			}
		}

		Localize.LoadLanguageFile(false);
		localizeImageLabel	= new string[localizeImage.Length];
		for(int i=0; i<localizeImage.Length; ++i)
		{
			// The texture's base name is kept, then "<folder>/<name><footerMulti>" is loaded. When
			// footerMulti is empty the names match and the texture is left alone. For example,
			// label "Title" in folder "Menu" loads "Menu/Title" plus the footer, and on failure
			// falls back to "Menu/Title(Eng)".
			string label	= localizeImage[i].texture.name;
			localizeImageLabel[i]	= label;
			string footer	= label + Localize.footerMulti;
			if(footer != label)
			{
				localizeImage[i].texture	= Resources.Load(localizeFolder[i] + "/" + footer) as Texture;
				if(localizeImage[i].texture == null)
				{
					footer	= label + "(Eng)";
					localizeImage[i].texture	= Resources.Load(localizeFolder[i] + "/" + footer) as Texture;
				}
				print(localizeImage[i].texture.name);
			}
		}
	}
	/// <summary>
	/// Runs after Awake. It captures the FadePanel colour before zeroing its alpha, and records
	/// MainImage's texture size for the aspect-ratio layout in Update.
	/// </summary>
	void Start()
	{
		Transform t	= transform.FindChild("FadePanel");
		if(t != null)
		{
			imgFade		= t.gameObject.GetComponent<Image>();
			fadeColor	= imgFade.color;
			imgFade.color	= new Color(imgFade.color.r, imgFade.color.g, imgFade.color.b, 0);
		}

		objImage	= this.gameObject.GetChildFromAll("MainImage");
		if(objImage != null)
		{
			cmpTraImg	= objImage.GetComponent<RectTransform>();
			cmpLayElm	= objImage.GetComponent<LayoutElement>();
			sizeTextureW	= objImage.GetComponent<RawImage>().texture.width;
			sizeTextureH	= objImage.GetComponent<RawImage>().texture.height;
		}

		if(doLocalize)
		{
			LocalizeTextComponent(this.gameObject, true);
		}
		// Recorded so that Fade can later tell whether the language has changed.
		lastLanguage	= Localize.language;
	}
	/// <summary>
	/// Unlike Awake, this compares the wanted name with the texture shown now, so an image already
	/// in the right language is not reloaded. Names are built from localizeImageLabel because the
	/// current texture name already carries a suffix.
	/// </summary>
	public	void	ReAwake()
	{
		Resources.UnloadUnusedAssets();

		//画像
		Localize.LoadLanguageFile(false);
		for(int i=0; i<localizeImage.Length; ++i)
		{
			string label	= localizeImage[i].texture.name;
			string footer	= localizeImageLabel[i] + Localize.footerMulti;
			if(footer != label)
			{
				localizeImage[i].texture	= Resources.Load(localizeFolder[i] + "/" + footer) as Texture;
				if(localizeImage[i].texture == null)
				{
					footer	= localizeImageLabel[i] + "(Eng)";
					localizeImage[i].texture	= Resources.Load(localizeFolder[i] + "/" + footer) as Texture;
				}
				print(localizeImage[i].texture.name);
			}
		}


		lastLanguage	= Localize.language;
	}
	/// <summary>
	/// Passing false lets LocalizeTextComponent reuse its cached Text list instead of walking the
	/// hierarchy again.
	/// </summary>
	public	void	ReStart()
	{
		//テキスト
		if(doLocalize)
		{
			LocalizeTextComponent(this.gameObject, false);
		}
	}
	// ------------------------------------------------------------------------
	// Update
	// ------------------------------------------------------------------------
	void	Update()
	{
		switch(mode)
		{
			case	MODE.STANDBY:
				break;
			case	MODE.FADE_IN:
				switch(fadeEffect)
				{
					case	FADE_EFFECT.NOP:
						// A NOP fade sets count to the full term before calling the zoom routine.
						// That routine adds deltaTime and finishes in the same frame, so the panel
						// appears at once.
						count	= termFadeIn;
						Update_FadeInZoom();
						break;
					case	FADE_EFFECT.ZOOM:
						Update_FadeInZoom();
						break;
					case	FADE_EFFECT.POPUP:
						Update_FadeInPopup();
						break;
				}
				break;
			case	MODE.FADE_OUT:
				switch(fadeEffect)
				{
					case	FADE_EFFECT.NOP:
						count	= termFadeOut;
						Update_FadeOutZoom();
						break;
					case	FADE_EFFECT.ZOOM:
						Update_FadeOutZoom();
						break;
					case	FADE_EFFECT.POPUP:
						Update_FadeOutPopup();
						break;
				}
				break;
			case	MODE.INPUT:
				// Capped at SCREEN_CANCEL_DELAY so the counter stops growing once ScreenCancel is
				// allowed.
				cancelCount	= Mathf.Min(SCREEN_CANCEL_DELAY, cancelCount + Time.deltaTime);
				break;
		}
		if(transMode != TRANS.NOP)
		{
			Update_Transform();
		}
		// Panel scale is reset to defaultScale every frame so that the effect multipliers below
		// never compound.
		cmpTraPnl.transform.localScale	= defaultScale;
		if((effect & EFFECT.SWING) == EFFECT.SWING)		{	Update_Swing();		}
		if((effect & EFFECT.BUBBLE) == EFFECT.BUBBLE)	{	Update_Bubble();	}
		if((effect & EFFECT.SWELL) == EFFECT.SWELL)		{	Update_Swell();		}

		cntEff	+= Time.deltaTime;
		if(objImage != null && objImage.activeSelf)
		{
			// Keeps MainImage's minimum height in the texture's aspect ratio. For example, a width
			// of 400 with a 512x256 texture gives 400*256/512 = 200.
			cmpLayElm.minHeight	= cmpTraImg.sizeDelta.x * sizeTextureH / sizeTextureW;
		}
	}
	void	Update_Swing()
	{
		// The sine is used directly as degrees, so the panel tilts between -1 and +1 degree.
		float	dgr		= Mathf.Sin(cntEff * 4);
		objPanel.transform.eulerAngles	= new Vector3(0, 0, dgr);
	}
	void	Update_Bubble()
	{
		// The x and y scales run 90 degrees out of phase, each within ±1%, so the panel squashes
		// and stretches.
		float	scl	= 1f + Mathf.Sin(cntEff * 3) * 0.01f;
		float	scl2	= 1f + Mathf.Cos(cntEff * 3) * 0.01f;
		cmpTraPnl.localScale	= new Vector3(defaultScale.x * scl, defaultScale.y * scl2, 1);
	}
	void	Update_Swell()
	{
		// The same sine drives both axes, giving a uniform ±1% pulse.
		float	scl	= 1f + Mathf.Sin(cntEff * 3) * 0.01f;
		float	scl2	= 1f + Mathf.Sin(cntEff * 3) * 0.01f;
		cmpTraPnl.localScale	= new Vector3(defaultScale.x * scl, defaultScale.y * scl2, 1);
	}

	/// <summary>
	/// Sets only defaultScale; Update copies it onto the panel on the same frame. Alpha eases in
	/// through SmoothStep and the overlay rises to half opacity.
	/// </summary>
	void	Update_FadeInPopup()
	{
		count	+= Time.deltaTime;
		float	rat;
		if(termFadeIn <= count)
		{
			count	= termFadeIn;
			mode	= MODE.INPUT;
			cancelCount	= 0;
			rat		= 1;
		}
		else
		{
			rat		= count / termFadeIn;
		}
		if(imgFade != null)
		{
			imgFade.color	= new Color(fadeColor.r, fadeColor.g, fadeColor.b, rat * 0.5f);
		}
		canGrp.alpha	= Mathf.SmoothStep(0, 1, rat);

		// scl = 1 - sin110° + sin(40° + 70°·rat). At rat 0 this is about 1 - 0.940 + 0.643 = 0.70;
		// near rat 0.71 the angle reaches 90° and the scale peaks at about 1.06; at rat 1 the
		// sines cancel to exactly 1. The panel overshoots and then settles.
		float	scl		= Mathf.Sin(Mathf.PI / 2) - Mathf.Sin(110 * Mathf.Deg2Rad) + Mathf.Sin((40 + 70 * rat) * Mathf.Deg2Rad);
		defaultScale	= new Vector3(scl, scl, 0.0f);
	}
	/// <summary>
	/// Mirrors the popup fade-in with rat running from 1 to 0 over the same curve, but with linear
	/// alpha.
	/// </summary>
	void	Update_FadeOutPopup()
	{
		count	+= Time.deltaTime;
		if(termFadeOut <= count)
		{
			count	= termFadeOut;
			mode	= MODE.STANDBY;
			this.gameObject.SetActive(false);
		}
		else
		{
			float	rat		= 1f - count / termFadeOut;
			if(imgFade != null)
			{
				imgFade.color	= new Color(fadeColor.r, fadeColor.g, fadeColor.b, rat * 0.5f);
			}
			canGrp.alpha	= rat;

			float	scl		= Mathf.Sin(Mathf.PI / 2) - Mathf.Sin(110 * Mathf.Deg2Rad) + Mathf.Sin((40 + 70 * rat) * Mathf.Deg2Rad);
			defaultScale	= new Vector3(scl, scl, 0.0f);
		}
		// Once count is clamped, the panel is either destroyed (withDestroy) or reset to a hidden
		// standby with alpha 0, so the next fade-in starts invisible.
		if(count == termFadeOut)
		{
			if(withDestroy)
			{
				Object.Destroy(this.gameObject);
			}
			else
			{
				mode			= MODE.STANDBY;
				canGrp.alpha	= 0;
				this.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// For example, with a term of 0.5 and count at 0.25, rat is 0.5: alpha is 0.5, the overlay
	/// alpha is 0.25, and the scale is SmoothStep(1.2, 1.0, 0.5) = 1.1, written to both the panel
	/// and defaultScale.
	/// </summary>
	void	Update_FadeInZoom()
	{
		count	+= Time.deltaTime;
		if(termFadeIn <= count)
		{
			count	= termFadeIn;
			mode	= MODE.INPUT;
			cancelCount	= 0;
		}

		float	rat		= count / termFadeIn;
		if(imgFade != null)
		{
			imgFade.color	= new Color(fadeColor.r, fadeColor.g, fadeColor.b, rat * 0.5f);
		}
		canGrp.alpha	= Mathf.Lerp(0, 1, rat);
		float	scl		= Mathf.SmoothStep(ScaleFadeOut, ScaleFadeIn, rat);
		cmpTraPnl.localScale	= defaultScale	= new Vector3(scl, scl, 1);
	}
	void	Update_FadeOutZoom()
	{
		count	+= Time.deltaTime;
		if(termFadeOut <= count)
		{
			count	= termFadeOut;
			mode	= MODE.STANDBY;
			this.gameObject.SetActive(false);
		}

		// Interpolation is skipped on the final frame; the clamp above and the block below handle
		// the end.
		if(count != termFadeOut)
		{
			float	rat		= count / termFadeOut;
			if(imgFade != null)
			{
				imgFade.color	= new Color(fadeColor.r, fadeColor.g, fadeColor.b, (1f - rat) * 0.5f);
			}
			canGrp.alpha	= Mathf.Lerp(1, 0, rat);
			float	scl		= Mathf.SmoothStep(ScaleFadeIn, ScaleFadeOut, rat);
			cmpTraPnl.localScale	= defaultScale	= new Vector3(scl, scl, 1);
		}
		if(count == termFadeOut)
		{
			if(withDestroy)
			{
				Object.Destroy(this.gameObject);
			}
			else
			{
				mode	= MODE.STANDBY;
				canGrp.alpha	= 0;
				this.gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// rat is held at 1 once the shared duration has passed. Each flagged channel lerps the panel
	/// from the start value captured when its tween was started.
	/// </summary>
	void	Update_Transform()
	{
		countTrans	+= Time.deltaTime;
		float	rat;
		if(termTtans <= countTrans)
		{
			rat			= 1.0f;
		}
		else
		{
			rat		= countTrans / termTtans;
		}
		if((transMode & TRANS.MOVE) == TRANS.MOVE)
		{
			objPanel.transform.localPosition	= Vector3.Lerp(posFr, posTo, rat);
		}
		if((transMode & TRANS.ROTATE) == TRANS.ROTATE)
		{
			objPanel.transform.localEulerAngles	= new Vector3(Mathf.LerpAngle(angFr.x, angTo.x, rat), Mathf.LerpAngle(angFr.y, angTo.y, rat), Mathf.LerpAngle(angFr.z, angTo.z, rat));
		}
		if((transMode & TRANS.ZOOM) == TRANS.ZOOM)
		{
			// The Zoom tween also updates defaultScale so that Update's per-frame reset does not
			// undo it.
			objPanel.transform.localScale	= defaultScale	= Vector3.Lerp(sclFr, sclTo, rat);
		}
		// On completion, every tween flag is cleared at once.
		if(rat == 1.0f)	transMode	= TRANS.NOP;
	}

	// ------------------------------------------------------------------------
	// Setup
	// ------------------------------------------------------------------------
	public	void	Setup(string mes, params string[] btn)
	{
		// Spec grammar: "-" is a separator row. A trailing '|' ends the row, and an optional "(n)"
		// before it sets that row's height. A leading '{', '@', '}' or '#' picks the icon
		// placement, and a trailing '_' locks the button. Specs are modified in place. A repeat
		// call only restarts the fade-in.
		if(isReady)
		{
			mode	= MODE.FADE_IN;
			count	= 0;
			this.gameObject.SetActive(true);
			return;
		}
		objPanel	= transform.FindChild("Panel").gameObject;

		if(doLocalize)
		{
			LocalizeTextComponent(this.gameObject, true);
		}
		ICON[]		icn		= new ICON[btn.Length];
		bool[]		line	= new bool[btn.Length];
		bool[]		lock_	= new bool[btn.Length];
		string[]	btt		= new string[btn.Length];
		// Per-row entry counts and heights, sized for rows 00 to 09.
		int[]		cnt		= new int[10];
		int[]		hit		= new int[10];
		int	 	colNum	= 0;
		for(int i=0; i<btn.Length; ++i)
		{
			// Each entry counts toward the row it sits in, including the separator or the '|'
			// entry that closes that row. For example, "Yes", "No|", "-", "Close" gives rows of 2,
			// 1 and 1.
			cnt[colNum]++;
			if(btn[i] == "-")
			{
				line[i]	= true;
				colNum++;
			}
			// The '|' is stripped first, then any "(n)". For example, "OK(120)|" becomes "OK" with
			// hit[row] = 120, set before colNum advances so it applies to this row.
			if(btn[i][btn[i].Length-1] == '|')
			{
				line[i]	= true;
				btn[i]	= btn[i].Substring(0, btn[i].Length-1);
				print("Line Feed " + btn[i]);

				string	sz	= MyText.GetInParenthesis(btn[i]);
				if(sz != string.Empty)
				{
					hit[colNum]	= int.Parse(sz);
					int	p	= btn[i].LastIndexOf("(");
					btn[i]	= btn[i].Substring(0, p);
				}

				colNum++;
			}
			switch(btn[i][0])
			{
				case '{':
					icn[i]	= ICON.LEFT;
					btn[i]	= btn[i].Substring(1, btn[i].Length - 1);
					break;
				case '@':
					icn[i]	= ICON.CENTER;
					btn[i]	= btn[i].Substring(1, btn[i].Length - 1);
					break;
				case '}':
					icn[i]	= ICON.RIGHT;
					btn[i]	= btn[i].Substring(1, btn[i].Length - 1);
					break;
				case '#':
					icn[i]	= ICON.LEFT_RIGHT;
					btn[i]	= btn[i].Substring(1, btn[i].Length - 1);
					break;
			}
			if(btn[i][btn[i].Length-1] == '_')
			{
				lock_[i]	= true;
				btn[i]	= btn[i].Substring(0, btn[i].Length-1);
			}

			// CENTER buttons show only an icon, so no caption is looked up; other labels fall back
			// to the raw key when no translation exists.
			if(icn[i] != ICON.CENTER)
			{
				btt[i]	= Localize.GetText(btn[i]);
				if(btt[i] == string.Empty)
				{
					btt[i]	= btn[i];
				}
			}
		}
		for(int i=0; i<cnt.Length; ++i)
		{
			print(i.ToString() + " : " + cnt[i].ToString());
		}

		GameObject	mesObj	= this.gameObject.GetChildFromAll("TextMessage");
		GameObject	texObj	= this.gameObject.GetChildFromAll("MainImage");

		// An empty message hides both the text and the image when removeNeedless is set.
		if(mes == string.Empty)
		{
			if(mesObj != null && removeNeedless)
			{
				mesObj.SetActive(false);
			}
			if(texObj != null && removeNeedless)
			{
				texObj.SetActive(false);
			}
		}
		else
		{
			print("TEXTURE MESSAGE " + mes);
			string	hd	= string.Empty;
			// A "Texture:" prefix selects image mode. For example, "Texture:Logo" loads Resources
			// "Texture/Logo" into MainImage and hides the text.
			if(8 <= mes.Length)
			{
				hd	= mes.Substring(0, 8);
			}
			if(hd == "Texture:")
			{
				string text	= "Texture/" + mes.Substring(8, mes.Length-8);
				Texture2D	t	= Resources.Load(text) as Texture2D;
				texObj.GetComponent<RawImage>().texture	= t;
				if(mesObj != null)
				{
					mesObj.SetActive(false);
				}
			}
			else
			{
				mesObj.GetComponent<Text>().text	= mes;
				if(texObj != null)
				{
					texObj.SetActive(false);
				}
			}
		}
		// Second pass: colNum is the row, lineCount is the position within the row, and cnt2 is
		// the global button index used for both naming and the click id.
		colNum	= 0;
		int lineCount	= 0;
		int cnt2	= 0;
		int a;
		for(a=0; a<btn.Length; ++a)
		{
			print("-------- " + a.ToString());
			// Rows are found as PanelLine_00, PanelLine_01 and so on; when a row is missing, this
			// entry is skipped without advancing any counter.
			GameObject	obj	= this.gameObject.GetChildFromAll("PanelLine_"+colNum.ToString("00"));
			if(obj == null)
			{
				continue;
			}
			GameObject	btnObj	= obj.transform.GetChild(0).gameObject;
			// On a row's first entry, the template child is cloned cnt-1 times. Clones take the
			// following global indices and the template is renamed Button_<cnt2>. For example, a
			// two-entry row starting at index 3 yields Button_03 and Button_04.
			if(lineCount == 0)
			{
				if(0 < hit[colNum])
				{
					LayoutElement	layCmp	= obj.GetComponent<LayoutElement>();
					layCmp.preferredHeight	= hit[colNum];
				}
				for(int i=1; i<cnt[colNum]; ++i)
				{
					GameObject	dupObj	= Object.Instantiate(btnObj);
					dupObj.name	= "Button_" + (cnt2 + i).ToString("00");
					dupObj.transform.parent	= obj.transform;
					dupObj.transform.localScale	= Vector3.one;
					print("Duplicate!" + lineCount.ToString());
				}
				btnObj.name	= "Button_" + cnt2.ToString("00");
			}

			GameObject	obj2	= obj.transform.FindChild("Button_"+cnt2.ToString("00")).gameObject;
			Button	cmpBut1	= obj2.GetComponent<Button>();
			// The click id is the global index as a string, "0" to "19"; buttons past index 19 get
			// no listener.
			switch(cnt2)
			{
				case	0:	cmpBut1.onClick.AddListener( () => this.OnCLick("0") );	break;
				case	1:	cmpBut1.onClick.AddListener( () => this.OnCLick("1") );	break;
				case	2:	cmpBut1.onClick.AddListener( () => this.OnCLick("2") );	break;
				case	3:	cmpBut1.onClick.AddListener( () => this.OnCLick("3") );	break;
				case	4:	cmpBut1.onClick.AddListener( () => this.OnCLick("4") );	break;
				case	5:	cmpBut1.onClick.AddListener( () => this.OnCLick("5") );	break;
				case	6:	cmpBut1.onClick.AddListener( () => this.OnCLick("6") );	break;
				case	7:	cmpBut1.onClick.AddListener( () => this.OnCLick("7") );	break;
				case	8:	cmpBut1.onClick.AddListener( () => this.OnCLick("8") );	break;
				case	9:	cmpBut1.onClick.AddListener( () => this.OnCLick("9") );	break;
				case	10:	cmpBut1.onClick.AddListener( () => this.OnCLick("10") );	break;
				case	11:	cmpBut1.onClick.AddListener( () => this.OnCLick("11") );	break;
				case	12:	cmpBut1.onClick.AddListener( () => this.OnCLick("12") );	break;
				case	13:	cmpBut1.onClick.AddListener( () => this.OnCLick("13") );	break;
				case	14:	cmpBut1.onClick.AddListener( () => this.OnCLick("14") );	break;
				case	15:	cmpBut1.onClick.AddListener( () => this.OnCLick("15") );	break;
				case	16:	cmpBut1.onClick.AddListener( () => this.OnCLick("16") );	break;
				case	17:	cmpBut1.onClick.AddListener( () => this.OnCLick("17") );	break;
				case	18:	cmpBut1.onClick.AddListener( () => this.OnCLick("18") );	break;
				case	19:	cmpBut1.onClick.AddListener( () => this.OnCLick("19") );	break;
			}
			// A locked button is made non-interactable and loses its background Image.
			if(lock_[a])
			{
				cmpBut1.interactable	= false;
				Destroy(obj2.GetComponent<Image>());
			}

			//テキスト設定
			if(obj2.transform.FindChild("Text") == null)
			{
				continue;
			}
			// A separator removes the row's first child, squeezes the row to height 10 and moves
			// to the next row without consuming a button index.
			if(btn[a] == "-")
			{
				Destroy(obj.transform.GetChild(0).gameObject);
				LayoutElement	layCmp	= obj.GetComponent<LayoutElement>();
				layCmp.preferredHeight	= 10;
				lineCount	= 0;
				++colNum;
			}
			else
			{
				GameObject	txtObj	= obj2.transform.FindChild("Text").gameObject;
				Text	cmpText	= txtObj.GetComponent<Text>();

				if(icn[a] == ICON.CENTER)
				{
					Destroy(txtObj.gameObject);
				}
				else
				{
					cmpText.text	= btt[a];
				}
				//イメージ
				if(icn[a] != ICON.NON)
				{
					string	iconName		= string.Empty;
					Texture	tex	= null;
					// Some labels map to differently named icons under Texture/Button; every other
					// label uses its own name as the icon name.
					switch(btn[a])
					{
						case "HowToPlay":	iconName	= "Help";					break;
						case "TorvirioReview":	iconName	= "Review";				break;
						case "TorvirioCatalog":	iconName	= "Torvirio";			break;
						case "Yes":			iconName	= "Yes";					break;
						case "No":			iconName	= "No";					break;
						case "Cancel":
						case "Close":		iconName	= "Back";					break;
						case "Replay":
						case "Forward":		iconName	= "Forward";		break;
						case "Reset":		iconName	= "Reset";					break;
						case "Share":		iconName	= "Share(Android)";			break;
						default:			iconName	= btn[a];	break;
					}

					print(iconName);
					if(iconName != string.Empty)
					{
						string	path	= "Texture/Button/" + iconName;
						tex		= Resources.Load(path) as Texture;
					}

					if(icn[a] == ICON.CENTER)
					{
						AddIconCenter(obj2, tex);
					}
					if((icn[a] == ICON.LEFT || icn[a] == ICON.LEFT_RIGHT))
					{
						AddIconLeft(obj2, tex);
					}
					if((icn[a] == ICON.RIGHT || icn[a] == ICON.LEFT_RIGHT))
					{
						AddIconRight(obj2, tex);
					}
				}

				// An entry that ended with '|' closes its row, so the next entry starts a fresh
				// row and clones its template.
				if(line[a])
				{
					++colNum;
					lineCount	= 0;
				}
				else
				{
					++lineCount;
				}
				++cnt2;
			}
		}

		//ボタンが無い要素を削除
		if(removeNeedless)
		{
			// Rows whose count stayed zero are removed; each row number is read from the last two
			// characters of the object's name.
			GameObject[]	objs	= this.gameObject.GetChildsFromAllContain("PanelLine_");
			foreach(GameObject obj in objs)
			{
				int	num	= int.Parse(obj.name.Substring(obj.name.Length-2, 2));
				if(0 < cnt[num])
				{
					continue;
				}
				obj.SetActive(false);
				Object.Destroy(obj);
			}
		}

		mode		= MODE.FADE_IN;
		count		= 0;
		// From now on, Setup takes the early return at its top.
		isReady		= true;
		lastLanguage	= Localize.language;
	}
	/// <summary>
	/// Instantiates the Icon prefab under the button at its local origin and unit scale; a null
	/// texture keeps the prefab's own image.
	/// </summary>
	void	AddIconCenter(GameObject objBtn, Texture tex)
	{
		// 追加
		GameObject	prefab	= (GameObject)Resources.Load("Menu/ButtonIcon/Icon");
		GameObject	obj		= (GameObject)Instantiate(prefab);
		obj.transform.parent	= objBtn.transform;
		obj.name				= "Icon";
		RectTransform	objTran	= obj.GetComponent<RectTransform>();
		objTran.localPosition	= new Vector3(0, 0, 0);
		objTran.localScale		= new Vector3(1, 1, 1);
		if(tex != null)
		{
			obj.GetComponent<RawImage>().texture	= tex;
		}
	}
	/// <summary>
	/// As AddIconCenter, using the IconL prefab at x = 27.5.
	/// </summary>
	void	AddIconLeft(GameObject objBtn, Texture tex)
	{
		// 追加
		GameObject	prefab	= (GameObject)Resources.Load("Menu/ButtonIcon/IconL");
		GameObject	obj		= (GameObject)Instantiate(prefab);
		obj.transform.parent	= objBtn.transform;
		obj.name				= "IconL";
		RectTransform	objTran	= obj.GetComponent<RectTransform>();
		objTran.localPosition	= new Vector3(27.5f, 0, 0);
		objTran.localScale		= new Vector3(1, 1, 1);
		if(tex != null)
		{
			obj.GetComponent<RawImage>().texture	= tex;
		}
	}
	/// <summary>
	/// As AddIconCenter, using the IconR prefab at x = -27.5.
	/// </summary>
	void	AddIconRight(GameObject objBtn, Texture tex)
	{
		// 追加
		GameObject	prefab	= (GameObject)Resources.Load("Menu/ButtonIcon/IconR");
		GameObject	obj		= (GameObject)Instantiate(prefab);
		obj.transform.parent	= objBtn.transform;
		obj.name				= "IconR";
		RectTransform	objTran	= obj.GetComponent<RectTransform>();
		objTran.localPosition	= new Vector3(-27.5f, 0, 0);
		objTran.localScale		= new Vector3(1, 1, 1);
		if(tex != null)
		{
			obj.GetComponent<RawImage>().texture	= tex;
		}
	}

	/// <summary>
	/// Has two modes. With flgRe false and a non-empty cache, it re-translates each cached label.
	/// Otherwise it recursively walks every descendant, appends each Text and its current text as a
	/// key, and swaps in the translation when one is found.
	/// </summary>
	void	LocalizeTextComponent(GameObject obj, bool flgRe)
	{
		//2回目以降はキャッシュするだけ
		if(0 < localizeText.Length && !flgRe)
		{
			for(int i=0; i<localizeText.Length; ++i)
			{
				string txt	= Localize.GetText(localizeTextLabel[i]);
				if(txt != string.Empty)
				{
					localizeText[i].text	= txt;
				}
			}
			return;
		}

		if(obj.transform.childCount <= 0)
		{
			return;
		}
		for(int i=0; i<obj.transform.childCount; ++i)
		{
			GameObject	o	= obj.transform.GetChild(i).gameObject;
			Text	txtCmp	= o.GetComponent<Text>();
			if(txtCmp != null)
			{
				string	txt	= Localize.GetText(txtCmp.text);

				int	cnt		= localizeText.Length;
				System.Array.Resize<Text>(ref localizeText, cnt+1);
				localizeText[cnt]	= txtCmp;
				System.Array.Resize<string>(ref localizeTextLabel, cnt+1);
				localizeTextLabel[cnt]	= txtCmp.text;

				if(txt != string.Empty)
				{
					txtCmp.text	= txt;
				}
			}
			// Recursing with true forces nested children to be walked rather than served from the
			// cache.
			LocalizeTextComponent(o, true);
		}
	}

	// ------------------------------------------------------------------------
	// SetupPosition
	// ------------------------------------------------------------------------
	public	void	SetupPosition(Vector2 pos)
	{
		// Sets the panel's position directly; a running Move tween overwrites it on the next
		// frame.
		RectTransform	rt	= objPanel.GetComponent<RectTransform>();
		rt.localPosition	= pos;
	}

	// ------------------------------------------------------------------------
	// Update
	// ------------------------------------------------------------------------
	public	string	MenuUpdate()
	{
		return	MenuUpdate(string.Empty, null, false);
	}
	public	string	MenuUpdate(CornerButton cenBtn, bool flgSelCan)
	{
		return	MenuUpdate(string.Empty, cenBtn, flgSelCan);
	}
	/// <summary>
	/// Priority: a clicked or keyboard button first, then the pushButton argument, then a
	/// CornerButton cancel reported as "Cancel". When flgSelCan is set and a result exists, the
	/// corner button is released.
	/// </summary>
	public	string	MenuUpdate(string pushButton, CornerButton crnBtn, bool flgSelCan)
	{
		string	btn			= GetPushButton();
		if(btn == string.Empty && pushButton != string.Empty)
		{
			btn	= pushButton;
		}

		if(btn == string.Empty && crnBtn != null && crnBtn.CallEveryCancelFrame(true))
		{
			btn	= "Cancel";
		}

		if(crnBtn != null && btn != string.Empty && flgSelCan)
		{
			crnBtn.Release();
		}
		return	btn;
	}
	public	string	GetPushButton()
	{
		// Reading clears the stored press, so each press is returned once. In dialogMode, any
		// press also starts the fade-out.
		string	btn			= lastPushButton;
		lastPushButton		= string.Empty;

		if(dialogMode && btn != string.Empty)
		{
			this.FadeOut();
		}
		// With nothing pressed and MUI.IsDialog false, the Home, Escape or Menu key is reported as
		// "#Escape".
		if(btn == string.Empty && !MUI.IsDialog)
		{
			//Escキー
			if(Input.GetKeyDown(KeyCode.Home) || Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
			{
				btn	= "#Escape";
			}
		}
		return	btn;
	}
	public	void	OnCLick(string mes)
	{
		// Clicks are ignored outside INPUT, and "ScreenCancel" is also ignored until 1.5 seconds
		// after the fade-in completes.
		if(mode != MODE.INPUT)
		{
			return;
		}
		if(cancelCount < SCREEN_CANCEL_DELAY && mes == "ScreenCancel")
		{
			return;
		}
		print("PUSH [" + mes + " / " + this.gameObject.name + "]");
		lastPushButton	= mes;
	}
	public	void	OnValueChanged(float val)
	{
		if(mode != MODE.INPUT)
		{
			return;
		}
		print("VALUE CHANGED!" + val.ToString());
		lastValue	= val;
	}

	// ------------------------------------------------------------------------
	// Enable
	// ------------------------------------------------------------------------
	public	void	FadeIn()
	{
		// Alpha is zeroed so the fade starts from invisible, and the screen buttons are shown
		// again.
		Fade(MODE.FADE_IN, termFadeIn);
		canGrp.alpha	= 0;
		ButtonShowAll();
	}
	/// <summary>
	/// Same as FadeIn but with a zero term, so Fade presets count and the panel appears on the next
	/// Update.
	/// </summary>
	public	void	Display()
	{
		Fade(MODE.FADE_IN, 0);
		canGrp.alpha	= 0;
		ButtonShowAll();
	}
	public	void	FadeOut()
	{
		// Already hidden or already fading out: nothing to do.
		if(this.mode == MODE.STANDBY)
		{
			return;
		}
		if(this.mode == MODE.FADE_OUT)
		{
			return;
		}
		if(this.mode == MODE.STANDBY && !this.gameObject.activeSelf)
		{
			return;
		}
		//ボタンをもとに戻す（ドロップダウンなど）
		ButtonPullupAll();
		Fade(MODE.FADE_OUT, termFadeOut);
		ButtonFadeOutAll();
		if(dialogMode)
		{
			// Blocks touches for the length of the fade-out when the panel acts as a dialog.
			Game.touchLock	= termFadeOut;
		}
	}
	/// <summary>
	/// In standby it only deactivates. Otherwise it runs an instant fade-out, completed on the next
	/// Update, and hides the buttons.
	/// </summary>
	public	void	Disable()
	{
		if(this.mode == MODE.STANDBY)
		{
			this.gameObject.SetActive(false);
			return;
		}
		//ボタンをもとに戻す（ドロップダウンなど）
		ButtonPullupAll();
		Fade(MODE.FADE_OUT, 0);
		ButtonHideAll();
	}
	/// <summary>
	/// A zero term presets count to the full term so the next Update finishes the fade; any other
	/// value starts from 0 and runs for termFadeIn or termFadeOut.
	/// </summary>
	void	Fade(MODE fadeMode, float trm)
	{
		this.mode		= fadeMode;
		if(trm == 0)
		{
			count	= mode == MODE.FADE_IN ? termFadeIn : termFadeOut;
		}
		else
		{
			count	= 0;
		}
		this.gameObject.SetActive(true);

		// A fade-in after a language change reloads the images and re-translates the cached texts.
		if(mode == MODE.FADE_IN && lastLanguage != Localize.language)
		{
			this.ReAwake();
			this.ReStart();
		}
	}

	// ------------------------------------------------------------------------
	// Transform
	// ------------------------------------------------------------------------
	public	void	Move(Vector3 pos, float trm)
	{
		// Starts from the panel's current local position. Each Move, Rotate or Zoom resets the
		// shared timer, so tweens started together finish together.
		transMode			|= TRANS.MOVE;
		countTrans			= 0;
		termTtans			= trm;
		posFr				= objPanel.transform.localPosition;
		posTo				= pos;
	}
	public	void	Rotate(Vector3 ang, float trm)
	{
		transMode			|= TRANS.ROTATE;
		countTrans			= 0;
		termTtans			= trm;
		angFr				= objPanel.transform.localEulerAngles;
		angTo				= ang;
	}
	public	void	Zoom(Vector3 scl, float trm)
	{
		transMode			|= TRANS.ZOOM;
		countTrans			= 0;
		termTtans			= trm;
		sclFr				= objPanel.transform.localScale;
		sclTo				= scl;
	}

	// ------------------------------------------------------------------------
	// Button
	// ------------------------------------------------------------------------
	void	ButtonShowAll()
	{
		for(int i=0; i<scrButton.Length; ++i)
		{
			if(scrButton[i] != null)
			{
				scrButton[i].Show();
			}
		}
	}
	void	ButtonHideAll()
	{
		for(int i=0; i<scrButton.Length; ++i)
		{
			if(scrButton[i] != null)
			{
				scrButton[i].Hide();
			}
		}
	}
	void	ButtonFadeOutAll()
	{
		for(int i=0; i<scrButton.Length; ++i)
		{
			if(scrButton[i] != null)
			{
				scrButton[i].FadeOut();
			}
		}
	}
	/// <summary>
	/// Any pulldown that is open is toggled closed through its own OnCLick before the panel fades.
	/// </summary>
	void	ButtonPullupAll()
	{
		for(int i=0; i<scrButton.Length; ++i)
		{
			if(scrButton[i] == null)
			{
				continue;
			}
			if(scrButton[i].type == MyButton.TYPE.PULLDOWN && scrButton[i].isOn)
			{
				scrButton[i].OnCLick("MyPulldown");
				print("PULL UP!");
			}
		}
	}
}
