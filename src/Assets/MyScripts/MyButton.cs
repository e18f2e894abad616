/*
 * Drives one UI button through a small state machine: Show starts a vertical scale-in (FADE_IN),
 * the button then accepts clicks (INPUT) with an optional pulsing scale, and FadeOut scales it
 * back to zero and deactivates it. OnCLick acts only in INPUT: it records the pushed message for
 * this button and the root MyCanvas, runs the action chosen by type, and for toggles flips isOn
 * and swaps the sprite set. Each frame Update also re-syncs isOn from outside sound, music, video
 * and notification flags, and finishes a pending screenshot share once MIO reports the capture
 * done.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyButton : MonoBehaviour {

	/// <summary>
	/// Pulse amplitude, so the scale moves between 0.975 and 1.025.
	/// </summary>
	private const float SWELL_SIZE = 0.025f;

	public enum TYPE
	{
		LEADERBOARD,
		ACHIEVEMENTS,
		GOOGLE_PLUS,
		MY_ADBANNER,
		MUTE_SOUND,
		MUTE_MUSIC,
		HELP,
		SHARE,
		SHARE_UNDER,
		SHARE_TEXT,
		REVIEW,
		VIDEO,
		MUTE_NOTIFICATION,
		PULLDOWN,
		LANGUAGE,
		INIT_SAVE,
		OTHER,
		MAX
	}

	public MyButton.TYPE type;
	public bool toggle;
	public Sprite spriteOn,spriteOnPress,spriteOnFocus,spriteOnDisabled;
	public Sprite spriteOff,spriteOffPress,spriteOffFocus,spriteOffDisabled;

	/// <summary>
	/// True selects the On sprite set; set by toggling in OnCLick and by the per-frame sync in
	/// Update.
	/// </summary>
	[HideInInspector]
	public bool isOn;

	/// <summary>
	/// Set when SHARE_UNDER starts a screenshot with the canvas hidden; Update polls until the
	/// capture ends.
	/// </summary>
	private bool nowTake;

	/// <summary>
	/// Seconds for a fade in or out; it divides count, so it must not be zero.
	/// </summary>
	public float FadeTerm = 1.0f;
	private float maxSize;

	public enum MODE
	{
		NOP,
		FADE_IN,
		INPUT,
		FADE_OUT
	}
	public MODE mode;
	/// <summary>
	/// Seconds spent in the current phase; Show, ShowPulldown and FadeOut reset it to 0, and in
	/// INPUT it keeps growing to drive the pulse.
	/// </summary>
	public float count;
	public enum EFFECT
	{
		NONE,
		CANVAS,
		SWELL,
		BUBBLE
	}
	/// <summary>
	/// CANVAS is replaced in Awake by the root canvas's buttonEffect.
	/// </summary>
	public EFFECT effect;

	// 差分用
	private string lastPushButton = string.Empty;

	private GameObject objCan;
	private MyCanvas scrCan;
	private Vector2 CanvasSize;
	private RectTransform rctra;
	private Image scrImg;
	private Button scrBtn;

	void Awake()
	{
		// The root object must carry MyCanvas and CanvasScaler, and this object must carry Image
		// and Button.
		objCan = transform.root.gameObject;
		scrCan = objCan.GetComponent<MyCanvas>();
		CanvasSize = objCan.GetComponent<CanvasScaler>().referenceResolution;
		rctra = GetComponent<RectTransform>();
		scrImg = GetComponent<Image>();
		scrBtn = GetComponent<Button>();

		if( toggle )
			ChangeSprite(isOn);
		if( effect == EFFECT.CANVAS )
			effect = scrCan.buttonEffect;
		// Every button starts hidden until Show or ShowPulldown is called.
		Hide();

		switch( type )
		{
			case TYPE.LEADERBOARD:
			case TYPE.ACHIEVEMENTS:
			case TYPE.GOOGLE_PLUS:
			case TYPE.VIDEO:
				// These types start non-interactable, and nothing here turns them back on.
				scrBtn.interactable = false;
				break;
		}
	}

	void Update()
	{
		// サウンド/音楽
		switch( type )
		{
			case TYPE.MUTE_SOUND:
				// isOn means sound is playing, so it flips whenever it equals the mute flag: mute
				// true with isOn true gives isOn false and the Off sprites.
				if( Sound.mute == isOn ) { isOn = !isOn; ChangeSprite(isOn); }
				break;
			case TYPE.MUTE_MUSIC:
				if( Music.mute == isOn ) { isOn = !isOn; ChangeSprite(isOn); }
				break;
			case TYPE.VIDEO:
				if( MIO.recordPlayVideo != isOn ) { isOn = !isOn; ChangeSprite(isOn); }
				break;
			case TYPE.MUTE_NOTIFICATION:
				if( MyNotify.notify != isOn ) { isOn = MyNotify.notify; ChangeSprite(isOn); }
				break;
			default:
				break;
		}

		switch( mode )
		{
			case MODE.NOP:			break;
			case MODE.FADE_IN:		Update_FadeIn();		break;
			case MODE.INPUT:		Update_Input();			break;
			case MODE.FADE_OUT:		Update_FadeOut();		break;

			default:														break;
		}

		// The canvas hidden for SHARE_UNDER is turned back on before sharing, so the capture holds
		// no UI but the screen gets it back.
		if( nowTake )
			if( MIO.EndOfTakeScreenShot() )
			{
				scrCan.GetComponent<Canvas>().enabled = true;
				MIO.ShareImage(MIO.GetDefaultTweet(),MIO.GetShortUrl());
				nowTake = false;
			}
	}

	// フェードイン
	private void Update_FadeIn()
	{
		count += Time.deltaTime;
		// Count is clamped, so the last frame draws full height and the next frame starts INPUT.
		if( FadeTerm <= count ) { count = FadeTerm; mode = MODE.INPUT; }
		rctra.localScale = new Vector3(1, Mathf.SmoothStep(0,1,count/FadeTerm), 1);
	}
	
	// フェードアウト
	private void Update_FadeOut()
	{
		count += Time.deltaTime;
		// After deactivation Update stops running, so the object stays hidden until shown again.
		if( FadeTerm <= count ) { count = FadeTerm; mode = MODE.NOP; gameObject.SetActive(false); }
		rctra.localScale = new Vector3(1, Mathf.SmoothStep(1,0,count/FadeTerm), 1);

	}

	// 入力受付タイム
	private void Update_Input()
	{
		float sizeX = 1f;
		float sizeY = 1f;

		switch( effect )
		{
			case EFFECT.NONE:																	break;
			// At 4.5 rad/s one pulse lasts about 1.4 s. SWELL scales both axes alike, while BUBBLE
			// uses sin and cos, so the axes move a quarter cycle apart.
			case EFFECT.SWELL:			sizeX = 1+Mathf.Sin(count * 4.5f)*SWELL_SIZE; sizeY = 1+Mathf.Sin(count * 4.5f)*SWELL_SIZE; break;
			case EFFECT.BUBBLE:			sizeX = 1+Mathf.Sin(count * 4.5f)*SWELL_SIZE; sizeY = 1+Mathf.Cos(count * 4.5f)*SWELL_SIZE; break;
			default:																	break;
		}
		rctra.localScale = new Vector3(sizeX,sizeY,1);

		count += Time.deltaTime;
	}

	public void Hide()
	{
		// Returning early leaves mode and the image untouched when the object is already inactive.
		if( !gameObject.activeSelf ) return;	// 既に非表示
		mode = MODE.NOP;
		scrImg.enabled = false;
		gameObject.SetActive(false);
	}
	public void Show()
	{
		// 既にいる
		if( mode == MODE.FADE_IN || mode == MODE.INPUT ) return;
		// A child of another MyButton (a pulldown entry) appears only while that parent isOn, and
		// otherwise is forced to NOP and deactivated. Any other button is activated at zero
		// height.
		mode = MODE.FADE_IN;
		count = 0;

		MyButton btn;
		btn = transform.parent.GetComponent<MyButton>();
		if( btn != null )
		{
			if( btn.isOn )
				ShowPulldown();
			else
			{
				mode = MODE.NOP;
				gameObject.SetActive(false);
			}
		}
		else
		{
			gameObject.SetActive(true);
			rctra.localScale = new Vector3(1,0,1);
			scrImg.enabled = true;
		}
	}
	/// <summary>
	/// Restarts the fade-in whatever the current mode, unlike Show.
	/// </summary>
	public void ShowPulldown()
	{
		gameObject.SetActive(true);

		gameObject.SetActive(true);
		mode = MODE.FADE_IN;
		count = 0;
		rctra.localScale = new Vector3(1,0,1);
		scrImg.enabled = true;
	}
	public void FadeOut()
	{
		// Ignored while hidden or already fading out.
		if( mode == MODE.FADE_OUT || mode == MODE.NOP ) return;
		mode = MODE.FADE_OUT;
		count = 0;
	}

	// CanvasからのPUSH信号
	public string GetPushButton()
	{
		// Read-and-clear, so each push is returned once and an empty string means no new push.
		string ret;
		ret = lastPushButton;
		lastPushButton = string.Empty;
		return ret;
	}

	// ボタンを押した
	public void OnCLick(string mes)
	{
		// Logged before the mode check, so ignored clicks are printed too.
		print("PUSH![" + gameObject.name + "] " + mes);
		// 入力許可状態以外はOUT
		if( mode != MODE.INPUT ) return;

		// かるぽんPUSHの通知(Canvas用)
		lastPushButton = scrCan.lastPushButton = mes;

		// SE再生
		Sound.Play(Sound.SE.CLICK);

		// 機能別にボタンが押されたときの動作
		switch( type )
		{
			case TYPE.LEADERBOARD:
					Ranking.ShowLeaderboardUI();
			break;

			case TYPE.ACHIEVEMENTS:
					Ranking.ShowAchievementsUI();
			break;

			case TYPE.MY_ADBANNER:
					FadeOut();
					MIO.GameCatalog();
			break;

			case TYPE.HELP:
					Game.ToHelp();
			break;

			case TYPE.SHARE:
					MIO.TakeScreenShotWithShare(txt:MIO.GetDefaultTweet(),url:MIO.GetShortUrl());
			break;

			case TYPE.SHARE_TEXT:
					MIO.Share(txt:MIO.GetDefaultTweet(),url:MIO.GetShortUrl());
			break;

			case TYPE.SHARE_UNDER:
					scrCan.GetComponent<Canvas>().enabled = false;
					MIO.TakeScreenShot();
					nowTake = true;
			break;

			case TYPE.LANGUAGE:
					Game.ToLanguageChange();
			break;

			case TYPE.REVIEW:
					MIO.Review();
			break;

			case TYPE.VIDEO:
					MUI.DialogSetupEveryplay();
			break;

			case TYPE.INIT_SAVE:
					// Clears every saved preference, not just this button's.
					PlayerPrefs.DeleteAll();
			break;

			default:
			break;
		}

		// トグルだったら
		if( toggle ) isOn = !isOn; else return;

		// 特に処理が入り組んでいるやつ用
		switch( type )
		{
			// isOn has already been flipped, so each branch below acts on the new state.
			case TYPE.GOOGLE_PLUS:
				Sound.Play(Sound.SE.CLICK);
				if( isOn )
				{
					MySys.Prefs_SetBool("UseSocial",true);
					Ranking.Auth();
				}
				else
				{
					Ranking.SignOut();
					MySys.Prefs_SetBool("UseSocial",false);
				}
				PlayerPrefs.Save();
			break;

			case TYPE.MUTE_SOUND:	// サウンド消音の時のToast
				if( isOn )
				{
					Sound.Mute(false);
					// The stored MuteSound value is the inverse of isOn.
					MySys.Prefs_SetBool("MuteSound",false);
					MUI.ShowToast(Localize.GetText("ToastSoundOn"));
				}
				else
				{
					Sound.Mute(true);
					MySys.Prefs_SetBool("MuteSound",true);
					MUI.ShowToast(Localize.GetText("ToastSoundOff"));
				}
				PlayerPrefs.Save();
			break;

			case TYPE.MUTE_MUSIC:	// ミュージック消音の時のToast
				if( isOn )
				{
					Music.Mute(false);
					MySys.Prefs_SetBool("MuteMusic",false);
					MUI.ShowToast(Localize.GetText("ToastMusicOn"));
				}
				else
				{
					Music.Mute(true);
					MySys.Prefs_SetBool("MuteMusic",true);
					MUI.ShowToast(Localize.GetText("ToastMusicOff"));
				}
				PlayerPrefs.Save();
			break;

			case TYPE.MUTE_NOTIFICATION:	// 通知オン・オフ
				if( isOn )
					MyNotify.SetEnabled();
				else
					MyNotify.SetDisabled();
			break;

			case TYPE.PULLDOWN:
				if( isOn )
				{
					// Every child must carry MyButton, or GetComponent returns null here.
					for( int i=0; i<this.transform.childCount; i++ )
						this.transform.GetChild(i).gameObject.GetComponent<MyButton>().ShowPulldown();
				}
				else
				{
					for( int i=0; i<this.transform.childCount; i++ )
						this.transform.GetChild(i).gameObject.GetComponent<MyButton>().Hide();
				}
			break;
			
			default:		break;
		}

		ChangeSprite(isOn);
	}

	/// <summary>
	/// The parameter hides the field. It sets both the resting image and the Button's highlighted,
	/// pressed and disabled sprites.
	/// </summary>
	private void ChangeSprite(bool isOn)
	{
		if( isOn )
		{
			scrImg.sprite = spriteOn;
			SpriteState btnSS = new SpriteState();
			btnSS.highlightedSprite = spriteOnFocus;
			btnSS.pressedSprite = spriteOnPress;
			btnSS.disabledSprite = spriteOnDisabled;
			scrBtn.spriteState = btnSS;
		}
		else
		{
			scrImg.sprite = spriteOff;
			SpriteState btnSS = new SpriteState();
			btnSS.highlightedSprite = spriteOffFocus;
			btnSS.pressedSprite = spriteOffPress;
			btnSS.disabledSprite = spriteOffDisabled;
			scrBtn.spriteState = btnSS;
		}
	}
}
