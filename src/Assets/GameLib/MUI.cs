/*
 * Screen-level UI services for a Unity scene, held in one MonoBehaviour with mostly static state:
 * full-screen fades and flashes drawn in OnGUI, IMGUI sizes and skins scaled to the screen, a
 * single modal dialog, a scrolling telop banner, toasts and speech balloons. Start must run once
 * before the rest, because it sets dpi, screenInch, aspectRatio and the toast and telop prefabs
 * that later calls read. Sizes given in reference pixels are scaled by the ratio of the current
 * screen to defaultScreenSize, which must be set before any such call. Several helpers branch on
 * the main camera's pitch: under 45 degrees they treat the view as a side view on XY, otherwise as
 * a top-down view on XZ. Static calls start fades, flashes, dialogs and telops; OnGUI then
 * advances fades and flashes, while the caller must poll DialogUpdate and TelopUpdate each frame.
 */
using UnityEngine;
using System;

public class MUI : MonoBehaviour {

	public enum PLANE {
		FREE = -1,
		XY = 0,
		XZ = 1,
	}

	public static PLANE planeMode = PLANE.FREE;

	/// <summary>
	/// Fade progress runs from 0 to 1 at fadeSpeed per second. FadeIn and FadeOut set fadeSpeed to
	/// 1/sec, so a 0.5 s fade gives a speed of 2.
	/// </summary>
	static float fadeSpeed = 1.0f;
	public static float fadeCount = -1.0f;
	static Color fadeColor = Color.black;
	public static bool IsFade = false;
	static bool IsFadeIn = false;

	/// <summary>
	/// Flash progress cycles through 0..2 at flashSpeed per second. flashTurn counts the cycles
	/// that remain, and a negative value means the flash repeats until FlashStop.
	/// </summary>
	static float flashSpeed = 1.0f;
	public static float flashCount = -1.0f;
	static Color flashColor = Color.black;
	public static bool IsFlash = false;
	static bool flashStop = false;
	static int flashTurn = 0;

	/// <summary>
	/// While true, DialogUpdate polls scrDialog. dialogKey records which dialog was opened, so
	/// callers can tell replies apart.
	/// </summary>
	public static bool IsDialog = false;
	public static string dialogKey = string.Empty;
	static Texture2D fadeTexture;
	static Texture2D flashTexture;

	/// <summary>
	/// This is the minimum dialog height set by GuiFontSizeAutoFit. It is nonzero only on screens
	/// smaller than BORDER_ZOOM_INCH diagonal.
	/// </summary>
	public static float dialogMinHeight;
	public static MyCanvas scrDialog;

	public const float BORDER_ZOOM_INCH = 6;
	private const float TELOP_FADE_SPEED = 3.0f;

	/// <summary>
	/// This is the reference resolution that every pixel-scaling helper divides by. Both components
	/// must be nonzero before those helpers run.
	/// </summary>
	public static Vector2 defaultScreenSize;
	public static float aspectRatio;

	/// <summary>
	/// The inspector DPI is used in the editor, and on devices that report no DPI.
	/// </summary>
	public float Dpi;
	public static float dpi;
	public static float screenInch;
	public SystemLanguage TestLanguage = SystemLanguage.Unknown;
	public int tFrameRate = 60;

	static GameObject PfToast = null;
	static GameObject PfTelopText = null;
	static GameObject PfTelopBack = null;

	/// <summary>
	/// All resource loads and screen metrics are set up here. ShowToast and TelopSetup instantiate
	/// the prefabs loaded at the end, so they must not be called before Start has run.
	/// </summary>
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		fadeTexture = Resources.Load("Texture/Fade/Fade") as Texture2D;

		flashTexture = Resources.Load("Texture/Fade/FadeEdge") as Texture2D;

		// Inside the editor, Screen.dpi describes the desktop monitor rather than the target
		// device, so the inspector value is used instead.
		if( Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor ) {
			dpi = Dpi;
			if( dpi == 0.0f ) {
				Debug.LogError("MUI.cs : DPI not set!");
			}
		}
		else {
			dpi = Screen.dpi == 0.0f ? Dpi : Screen.dpi;
		}
		if( dpi == 0.0f ) {
			dpi = 150.0f;	//15インチノートPCで約90dpi。
		}

		// This gives the physical diagonal in inches. For example, a 1080x1920 screen at 400 dpi
		// gives sqrt(1080²+1920²) ≈ 2203 px, or about 5.5 inches, which falls under
		// BORDER_ZOOM_INCH.
		screenInch = Mathf.Sqrt( Mathf.Pow( Screen.width, 2 ) + Mathf.Pow( Screen.height, 2 )) / dpi;
		print("Screen Inch = " + screenInch);

		Application.targetFrameRate = tFrameRate;

		aspectRatio = (float)Screen.width/(float)Screen.height;

		// 汎用プレハブ
		PfToast = Resources.Load("Menu/Toast") as GameObject;
		PfTelopText = Resources.Load("PreFab/Text/TextTelop") as GameObject;
		PfTelopBack = Resources.Load("PreFab/Telop/TelopBack") as GameObject;
	}

	void OnGUI () {
		// 描画イベントでだけ進める（OnGUIは1フレームに何度も呼ばれる）
		if( Event.current.type != EventType.Repaint ) {
			return;
		}

		// フェード
		if( IsFade ) {
			// Progress is clamped at 1, so a finished fade keeps drawing at its end alpha. A
			// fade-out therefore leaves the screen covered in fadeColor until FadeIn is called.
			fadeCount = Mathf.Min( 1.0f, fadeCount + Time.deltaTime * fadeSpeed );
			if( IsFadeIn ) {
				GUI.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, ( 1.0f - fadeCount ) * fadeColor.a );
				// Only a fade-in ends itself. IsFade stays true after a fade-out, so the overlay
				// keeps being drawn.
				if( 1.0f <= fadeCount ) {
					IsFade = false;
				}
			}
			else {
				GUI.color = new Color( fadeColor.r, fadeColor.g, fadeColor.b, fadeCount * fadeColor.a );
			}
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
		}

		// フラッシュ
		if( IsFlash ) {
			// Each full 0..2 cycle is one flash turn. FlashStop only takes effect at the end of a
			// cycle, so the current pulse always finishes.
			flashCount += Time.deltaTime * flashSpeed;
			if( 2.0f <= flashCount ) {
				if( flashStop ) {
					IsFlash = false;
				}
				// A turn count of -1 goes on decreasing and never reaches zero, so that form runs
				// until FlashStop.
				flashTurn--;
				if( flashTurn == 0 ) {
					IsFlash = false;
				}
			}
			flashCount = Mathf.Repeat( flashCount, 2.0f );
			// PingPong maps 0..2 to an alpha that rises from 0 to 1 and falls back to 0. For
			// example, a count of 1.5 gives alpha 0.5.
			GUI.color = new Color( flashColor.r, flashColor.g, flashColor.b, Mathf.PingPong( flashCount, 1.0f ));
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), flashTexture);
		}

		Dbg.AddLog( "FLASH", flashCount + "/" + IsFlash + "/" + flashStop );
	}

	/// <summary>
	/// Both fade starters reset progress to 0. sec must be positive, since the speed is 1/sec.
	/// </summary>
	public static void FadeIn( float sec, Color col ) {
		fadeCount = 0.0f;
		fadeSpeed = 1.0f / sec;
		fadeColor = col;
		IsFadeIn = true;
		IsFade = true;
	}
	public static void FadeOut( float sec, Color col ) {
		fadeCount = 0.0f;
		fadeSpeed = 1.0f / sec;
		fadeColor = col;
		IsFadeIn = false;
		IsFade = true;
	}

	/// <summary>
	/// spd counts half-cycles per second: at spd 2, one full pulse (a count from 0 to 2) takes one
	/// second.
	/// </summary>
	public static void FlashStart( float spd, Color col, int turn ) {
		flashCount = 0.0f;
		flashSpeed = spd;
		flashColor = col;
		IsFlash = true;
		flashStop = false;
		flashTurn = turn;
	}
	public static void FlashStart( float spd, Color col ) {
		FlashStart( spd, col, -1 );
	}
	public static void FlashStop() {
		flashStop = true;
	}

	/// <summary>
	/// Stretches the named object so that it covers the main camera's view at the object's own
	/// depth, using the distance along z for a side view and along y for a top-down view. The
	/// object is centred on the view, and its scale is set to the view's world span plus 0.03. It
	/// fills the screen when its mesh is one unit across.
	/// </summary>
	public static void BgAdjustToFullScreen( string objectName ) {
		GameObject bg = GameObject.Find( objectName );
		if( bg == null ) {
			return;
		}

		// The viewport corners (0,0) and (1,1), taken at the object's distance from the camera,
		// give the world rectangle that the camera sees at that depth.
		if( Camera.main.transform.eulerAngles.x < 45.0f ) {
			Vector3 min = Camera.main.ViewportToWorldPoint( new Vector3( 0.0f, 0.0f, Mathf.Abs(Camera.main.transform.position.z - bg.transform.position.z) ));
			Vector3 max = Camera.main.ViewportToWorldPoint( new Vector3( 1.0f, 1.0f, Mathf.Abs(Camera.main.transform.position.z - bg.transform.position.z) ));
			bg.transform.position = new Vector3( (min.x+max.x)/2, (min.y+max.y)/2, bg.transform.position.z );
			bg.transform.localScale = new Vector3( (max.x - min.x) + 0.03f, (max.y - min.y) + 0.03f, 1.0f );
		}
		else {
			Vector3 min = Camera.main.ViewportToWorldPoint( new Vector3( 0.0f, 0.0f, Mathf.Abs(Camera.main.transform.position.y - bg.transform.position.y) ));
			Vector3 max = Camera.main.ViewportToWorldPoint( new Vector3( 1.0f, 1.0f, Mathf.Abs(Camera.main.transform.position.y - bg.transform.position.y) ));
			bg.transform.position = new Vector3( (min.x+max.x)/2, bg.transform.position.y, (min.z+max.z)/2 );
			bg.transform.localScale = new Vector3( (max.x - min.x) + 0.03f, 1.0f, (max.z - min.z) + 0.03f );
		}

		//一度背景だけOFFだった場合があるようにする。
		bg.GetComponent<Renderer>().enabled = true;
	}

	/// <summary>
	/// Centres the camera between posA and posB, and scales orthographicSize or fieldOfView by the
	/// larger of the two points' viewport spans on x and y. Both points are measured with the
	/// camera as it was before the call.
	/// </summary>
	public static void CameraAdjust( Vector3 posA, Vector3 posB ) {
		Vector3 minVps = Camera.main.WorldToViewportPoint( posA );
		Vector3 maxVps = Camera.main.WorldToViewportPoint( posB );

		if( Camera.main.orthographic ) {
			//平行投影
			float v = Camera.main.orthographicSize;
			float x = v * (maxVps.x - minVps.x);
			float y = v * (maxVps.y - minVps.y);
			Camera.main.orthographicSize = Mathf.Max( x, y );
		}
		else {
			//パースがかかっている場合。
			float v = Camera.main.fieldOfView;
			float x = v * (maxVps.x - minVps.x);
			float y = v * (maxVps.y - minVps.y);
			Camera.main.fieldOfView = Mathf.Max( x, y );
		}

		if( Camera.main.transform.eulerAngles.x < 45.0f ) {
			Camera.main.transform.position = new Vector3((posA.x + posB.x) / 2.0f, (posA.y + posB.y) / 2.0f, Camera.main.transform.position.z);
		}
		else {
			Camera.main.transform.position = new Vector3((posA.x + posB.x) / 2.0f, Camera.main.transform.position.y, (posA.z + posB.z) / 2.0f);
		}
	}

	/// <summary>
	/// Converts a size in reference pixels to screen pixels, then offsets the rect so that the
	/// anchor point lies at the origin. For example, width 100 on a 1080-wide screen with a
	/// reference width of 720 gives w = 150, and MiddleCenter gives x = -75.
	/// </summary>
	public static Rect GetGuiPixelInset( int width, int height, TextAnchor anchor ) {
		int x = 0;
		int y = 0;
		int w = (int)((float)width * (float)Screen.width / defaultScreenSize.x);
		int h = (int)((float)height * (float)Screen.height / defaultScreenSize.y);
		GetAdjustPosition( w, h, out x, out y, anchor );
		return new Rect( x, y, w, h );
	}
	public static Rect GetGuiPixelInsetAdjustW( int width, TextAnchor anchor ) {
		return GetGuiPixelInsetAdjustW( width, anchor, 100f );
	}
	/// <summary>
	/// Makes a square whose side follows the scaled width but is capped at cm centimetres, because
	/// dpi/2.54 is pixels per centimetre. At 326 dpi and cm = 1, the cap is 128 px. The 100 cm
	/// default is effectively no cap.
	/// </summary>
	public static Rect GetGuiPixelInsetAdjustW( int width, TextAnchor anchor, float cm ) {
		int x, y;
		int w = (int)((float)width * (float)Screen.width / defaultScreenSize.x );
		w = Mathf.Min( (int)(dpi / 2.54f * cm), w );
		GetAdjustPosition( w, w, out x, out y, anchor );
		return new Rect( x, y, w, w );
	}
	public static Rect GetGuiPixelInsetAdjustH( int height, TextAnchor anchor ) {
		return GetGuiPixelInsetAdjustH( height, anchor, 100f );
	}
	public static Rect GetGuiPixelInsetAdjustH( int height, TextAnchor anchor, float cm ) {
		int x, y;
		int h = (int)((float)height * (float)Screen.height / defaultScreenSize.y);
		h = Mathf.Min( (int)(dpi / 2.54f * cm), h );
		GetAdjustPosition( h, h, out x, out y, anchor );
		return new Rect( x, y, h, h );
	}
	/// <summary>
	/// The height is scaled and capped as in the square overload, then the width is derived from
	/// width/height with integer division so that the aspect is kept. height must be nonzero.
	/// </summary>
	public static Rect GetGuiPixelInsetAdjustH( int width, int height, TextAnchor anchor, float cm ) {
		int x, y;
		int h = (int)((float)height * (float)Screen.height / defaultScreenSize.y);
		h = Mathf.Min( (int)(dpi / 2.54f * cm), h );
		int w = h * width / height;
		GetAdjustPosition( w, h, out x, out y, anchor );
		return new Rect( x, y, w, h );
	}
	/// <summary>
	/// Returns the offset that puts the chosen anchor of a w×h rect at the origin, with y
	/// increasing upward. Lower anchors keep y = 0, while Upper anchors move the rect down by its
	/// full height. Any other anchor gives no offset.
	/// </summary>
	private static void GetAdjustPosition( int w, int h, out int x, out int y, TextAnchor anchor ) {
		switch( anchor ) {
		case TextAnchor.LowerCenter:	x = -w / 2;	y = 0;		break;
		case TextAnchor.LowerLeft:		x = 0;		y = 0;		break;
		case TextAnchor.LowerRight:		x = -w;		y = 0;		break;
		case TextAnchor.MiddleCenter:	x = -w / 2;	y = -h / 2;	break;
		case TextAnchor.MiddleLeft:		x = 0;		y = -h / 2;	break;
		case TextAnchor.MiddleRight:	x = -w;		y = -h / 2;	break;
		case TextAnchor.UpperCenter:	x = -w / 2;	y = -h;		break;
		case TextAnchor.UpperLeft:		x = 0;		y = -h;		break;
		case TextAnchor.UpperRight:		x = -w;		y = -h;		break;
		default:						x = 0;		y = 0;		break;
		}
	}

	/// <summary>
	/// x and y are viewport fractions. The y flip converts from viewport coordinates, which have a
	/// bottom-left origin, to GUI coordinates, which have a top-left origin. w and h are fractions
	/// of the screen size.
	/// </summary>
	public static Rect GetGuiRect( float x, float y, float w, float h ) {
		Vector3 pos = Camera.main.ViewportToScreenPoint( new Vector3( x, y, 0.0f ));
		return new Rect( pos.x, Screen.height - pos.y, Screen.width * w, Screen.height * h );
	}

	public static int GetGuiPixelW( int width ) {
		return (int)((float)width * (float)Screen.width / defaultScreenSize.x);
	}
	public static int GetGuiPixelH( int height ) {
		return (int)((float)height * (float)Screen.height / defaultScreenSize.y);
	}

	public static Vector2 GetFitRate( float rateX, float rateY ) {
		Vector2 pos = new Vector2(GetFitRateX( rateX ), GetFitRateY( rateY ));
		return pos;
	}

	/// <summary>
	/// Returns rateX times the world-space width spanned by the viewport at depth 0 of the main
	/// camera.
	/// </summary>
	public static float GetFitRateX( float rateX ) {
		Vector3 min = Camera.main.ViewportToWorldPoint( new Vector3( 0, 0, 0 ));
		Vector3 max = Camera.main.ViewportToWorldPoint( new Vector3( 1, 1, 0 ));
		return ( max.x - min.x ) * rateX;
	}
	/// <summary>
	/// In a top-down view, the vertical screen axis runs along world z, so that span is used in
	/// place of y.
	/// </summary>
	public static float GetFitRateY( float rateY ) {
		if( Camera.main.transform.eulerAngles.x < 45.0f ) {
			Vector3 min = Camera.main.ViewportToWorldPoint( new Vector3( 0, 0, 0 ));
			Vector3 max = Camera.main.ViewportToWorldPoint( new Vector3( 1, 1, 0 ));
			return ( max.y - min.y ) * rateY;
		}
		else {
			Vector3 min = Camera.main.ViewportToWorldPoint( new Vector3( 0, 0, 0 ));
			Vector3 max = Camera.main.ViewportToWorldPoint( new Vector3( 1, 1, 0 ));
			return ( max.z - min.z ) * rateY;
		}
	}

	/// <summary>
	/// Sets font size, margin and padding for the built-in styles and the custom styles. Font sizes
	/// are scaled by screen height: a size of 20 at a height of 1920, with a reference height of
	/// 960, gives 40.
	/// </summary>
	public static void GuiFontSizeAutoFit( GUISkin skin, float size ) {
		skin.box.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		skin.box.margin = GuiGetOffset( 3, 3, 3, 3 );
		skin.box.padding = GuiGetOffset( 6, 6, 3, 3 );
		skin.button.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		skin.button.margin = GuiGetOffset( 3, 3, 3, 3 );
		skin.button.padding = GuiGetOffset( 3, 3, 3, 3 );
		dialogMinHeight = screenInch < BORDER_ZOOM_INCH ? skin.button.fontSize * 2.5f : 0f;
		skin.label.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		skin.label.margin = GuiGetOffset( 3, 3, 3, 3 );
		skin.label.padding = GuiGetOffset( 0, 0, 3, 3 );
		skin.textField.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		skin.textField.margin = GuiGetOffset( 3, 3, 3, 3 );
		skin.textField.padding = GuiGetOffset( 0, 0, 3, 3 );
		skin.textArea.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		skin.textArea.margin = GuiGetOffset( 3, 3, 3, 3 );
		skin.textArea.padding = GuiGetOffset( 0, 0, 3, 3 );

		// These later assignments replace the box margin and padding set above, so the box ends up
		// with 2-pixel reference offsets.
		skin.box.margin = GuiGetOffset( 2, 2, 2, 2 );
		skin.box.padding = GuiGetOffset( 2, 2, 2, 2 );

		foreach( GUIStyle style in skin.customStyles ) {
			if( style.imagePosition == ImagePosition.ImageOnly ) {	//画像だけのよう。
				continue;
			}
			// A custom style named like "Name*1.5" gets its font scaled by the number after the
			// asterisk. Text after the asterisk that is not a number makes float.Parse throw.
			string[] words = style.name.Split(new string[]{"*"}, System.StringSplitOptions.None );	//ラベルに*は使わない。
			float bias = 1.0f;
			if( 1 < words.Length ) {
				bias = float.Parse( words[1], System.Globalization.CultureInfo.InvariantCulture );
			}
			style.fontSize = (int)(size * bias * Screen.height / defaultScreenSize.y);
			style.margin = GuiGetOffset( 3, 3, 3, 3 );
			style.padding = GuiGetOffset( 0, 0, 3, 3 );
		}
	}
	public static void GuiFontSizeAutoFit_ScrollBar( GUISkin skin, float size ) {
		// Scrollbar thickness is 15 reference pixels scaled by screen height, but never less than
		// 12 pixels.
		skin.verticalScrollbar.fixedWidth = Mathf.Max( 12, (int)(15 * Screen.height / defaultScreenSize.y));
		skin.verticalScrollbarThumb.fixedWidth = Mathf.Max( 12, (int)(15 * Screen.height / defaultScreenSize.y));
		skin.horizontalScrollbar.fixedHeight = Mathf.Max( 12, (int)(15*Screen.height/defaultScreenSize.y));
		skin.horizontalScrollbarThumb.fixedHeight = Mathf.Max( 12, (int)(15 * Screen.height / defaultScreenSize.y));
	}

	public static RectOffset GuiGetOffset( int l, int r, int t, int b ) {
		return new RectOffset( 
			(int)((float)l * (float)Screen.width / defaultScreenSize.x), 
			(int)((float)r * (float)Screen.width / defaultScreenSize.x),
			(int)((float)t * (float)Screen.height / defaultScreenSize.y),
			(int)((float)b * (float)Screen.height / defaultScreenSize.y)
		);
	}

	/// <summary>
	/// Any argument of -1 keeps the style's current value for that side. Other values are applied
	/// as raw pixels, without screen scaling.
	/// </summary>
	public static void GuiStyle_SetMarginPadding( GUISkin skin, string styleName, int ml, int mr, int mt, int mb, int pl, int pr, int pt, int pb ) {
		GUIStyle style = skin.GetStyle( styleName );
		RectOffset margin = new RectOffset(
			ml == -1 ? style.margin.left : ml,
			mr == -1 ? style.margin.right : mr,
			mt == -1 ? style.margin.top : mt,
			mb == -1 ? style.margin.bottom : mb );
		RectOffset padding = new RectOffset(
			pl == -1 ? style.padding.left : pl,
			pr == -1 ? style.padding.right : pr,
			pt == -1 ? style.padding.top : pt,
			pb == -1 ? style.padding.bottom : pb );
		style.margin = margin;
		style.padding = padding;
	}

	/// <summary>
	/// Instantiates a GUIText prefab from Resources/Text, places it at the given position and sets
	/// its anchor and text. The prefab must carry a GUIText component.
	/// </summary>
	public static UnityEngine.Object Print( string nam, Vector2 pos, string txt, TextAnchor anc ) {
		GameObject go = Instantiate( Resources.Load( "Text/" + nam )) as GameObject;
		go.transform.position = pos;
		go.GetComponent<GUIText>().anchor = anc;
		go.GetComponent<GUIText>().text = txt;
		return go;
	}

	/// <summary>
	/// Adds a black copy of the same-named text prefab as a child, offset down and right by dist.
	/// The offset is scaled by the aspect ratio so that it looks even on both axes: in portrait at
	/// aspect 0.5625 with dist 0.015, the shadow sits at (0.0267, -0.015).
	/// </summary>
	public static void ShadowTextSet( GUIText obj, float dist ) {
		GUIText shadow = (Instantiate( Resources.Load( "PreFab/Text/" + obj.name )) as GameObject).GetComponent<GUIText>();
		shadow.transform.parent = obj.transform;
		if( aspectRatio <= 1.0f ) {
			shadow.transform.localPosition = new Vector3(dist / aspectRatio, -dist, -1 );
		}
		else {
			shadow.transform.localPosition = new Vector3(dist, -dist * aspectRatio, -1 );
		}
		shadow.name = obj.name + "_Border";

		shadow.fontSize = obj.fontSize;
		shadow.material.color = Color.black;
	}

	/// <summary>
	/// The shadow is expected to be the first child, as ShadowTextSet creates it. Text with no
	/// children is updated alone.
	/// </summary>
	public static void ShadowText( GUIText obj, string txt ) {
		obj.text = txt;
		if( obj.transform.childCount == 0 ) {
			return;
		}
		obj.transform.GetChild(0).GetComponent<GUIText>().text = txt;
	}

	/// <summary>
	/// Only the main text gets the rich-text colour tag. The shadow gets the plain string, so it
	/// keeps its black material colour.
	/// </summary>
	public static void ShadowTextColor( GUIText obj, string txt, string col ) {
		obj.text = "<color=" + col + ">" + txt + "</color>";
		if( obj.transform.childCount == 0 ) {
			return;
		}
		obj.transform.GetChild(0).GetComponent<GUIText>().text = txt;
	}

	/// <summary>
	/// Derives the y scale from the x scale, the screen aspect and the rateY/rateX ratio, so that
	/// text keeps its proportions across screen shapes.
	/// </summary>
	public static void SetTextAspectRatioAdjustWidth( GUIText obj, float rateX, float rateY ) {
		obj.transform.localScale = new Vector3( obj.transform.localScale.x,
												obj.transform.localScale.x * aspectRatio * (rateY / rateX), 1 );
	}
	public static void SetTextAspectRatioAdjustHeight( GUIText obj, float rateX, float rateY ) {
		obj.transform.localScale = new Vector3( obj.transform.localScale.y / aspectRatio * (rateX / rateY),
												obj.transform.localScale.y, 1 );
	}

	/// <summary>
	/// Instantiates the named prefab from Resources/Menu and passes key to MyCanvas.Setup with no
	/// buttons.
	/// </summary>
	public static MyCanvas MenuSetup( string key, string nam ) {
		GameObject go = Instantiate( Resources.Load( "Menu/" + nam )) as GameObject;
		go.name = nam;
		MyCanvas scr = go.GetComponent<MyCanvas>();
		scr.Setup( key, new string[0] );
		return scr;
	}

	public static string DialogUpdate() {
		return DialogUpdate( string.Empty, null );
	}
	public static string DialogUpdate( CornerButton cenBtn ) {
		return DialogUpdate( string.Empty, cenBtn );
	}
	/// <summary>
	/// Call once per frame while a dialog is open. The result is the dialog's own pressed button if
	/// any, otherwise pushButton, otherwise "Cancel" when the corner button reports a cancel, which
	/// also closes the dialog. Any nonempty result clears IsDialog and releases the corner button.
	/// While no dialog is open, the result is empty.
	/// </summary>
	public static string DialogUpdate( string pushButton, CornerButton crnBtn ) {
		if( !IsDialog ) {
			return string.Empty;
		}
		if( scrDialog == null ) {
			return string.Empty;
		}

		string txt = scrDialog.GetPushButton();
		if( txt == string.Empty && pushButton != string.Empty ) {
			txt = pushButton;
		}
		if( txt == string.Empty && crnBtn != null ) {
			if( crnBtn.CallEveryCancelFrame( true )) {
				txt = "Cancel";
				DialogClose();
			}
		}

		if( txt != string.Empty ) {
			IsDialog = false;
			if( crnBtn != null ) {
				crnBtn.Release();
			}
		}
		return txt;
	}

	/// <summary>
	/// Opens a new dialog instance each time and marks it withDestroy. scrDialog holds only one
	/// dialog, so a new setup replaces the reference to any earlier one.
	/// </summary>
	public static void DialogSetup( string key, string mes, string nam, params string[] btn ) {
		GameObject go = Instantiate( Resources.Load( "Menu/" + nam )) as GameObject;
		go.name = "Dialog_" + key;
		scrDialog = go.GetComponent<MyCanvas>();
		IsDialog = true;
		dialogKey = key;
		scrDialog.Setup( mes, btn );
		scrDialog.withDestroy = true;
	}
	/// <summary>
	/// Reuses the caller's dialog object, creating it only when the reference is null, and writes
	/// the new instance back through ref. withDestroy is false, so the caller keeps the object for
	/// later reuse.
	/// </summary>
	public static void DialogSetup( string key, ref GameObject obj, string mes, string nam, params string[] btn ) {
		if( obj == null ) {
			obj = Instantiate( Resources.Load( "Menu/" + nam )) as GameObject;
		}
		obj.name = "Dialog_" + key;
		scrDialog = obj.GetComponent<MyCanvas>();
		IsDialog = true;
		dialogKey = key;
		scrDialog.Setup( mes, btn );
		scrDialog.withDestroy = false;
	}
	/// <summary>
	/// Starts the dialog's fade-out but keeps the object alive. DialogDestroy removes it at once
	/// instead.
	/// </summary>
	public static void DialogClose() {
		scrDialog.FadeOut();
		IsDialog = false;
	}
	public static void DialogDestroy() {
		Destroy( scrDialog.gameObject );
		IsDialog = false;
	}

	/// <summary>
	/// Builds the rating request text. Japanese uses the title plus a footer chosen by orientation.
	/// Other languages use the localized footer prefixed by the title, or a built-in English
	/// sentence when that footer is empty. The dialog then opens with a fixed button list.
	/// </summary>
	public static void DialogSetupReview( bool IsGame ) {
		string txt = string.Empty;
		if( Localize.language == SystemLanguage.Japanese ) {
			if( aspectRatio < 1.0f ) {
				txt = Localize.GetText( "AppTitle" ) + Localize.GetText( "ReviewFooterPortrait" );
			} else {
				txt = Localize.GetText( "AppTitle" ) + Localize.GetText( "ReviewFooterLandscape" );
			}
		}
		else {
			txt = Localize.GetText( "ReviewFooter" );
			if( txt == string.Empty ) {
				txt = "If you enjoy " + (IsGame ? "playing" : "using") + " " + Localize.GetText( "AppTitle" ) + ", would you mind taking a moment to rate it? It won't take more than a minute. Thanks for your support!";
			}
			else {
				txt = Localize.GetText( "AppTitle" ) + " " + txt;
			}
		}
		DialogSetup( "Review", txt, "MyDialog", "@Cancel", "@TorvirioReview", "@No(120)|", "ReviewLater_", "ReviewRate_", "No_|" );
		scrDialog.effect = MyCanvas.EFFECT.SWELL;
	}

	/// <summary>
	/// Opens the video dialog and hands its record toggle and front-camera controls to MIO. If the
	/// recording plugin reports no face-camera support, both front-camera objects are destroyed.
	/// Otherwise the saved camera choice is selected, and the button is disabled while recording is
	/// off.
	/// </summary>
	public static void DialogSetupEveryplay() {

		DialogSetup( "Video", Localize.GetText( "VideoHeadline" ), "DefaultDialogVideo" );
		scrDialog.effect = MyCanvas.EFFECT.SWELL;

		MIO.tglRecordPlayVideo = MyObject.GetChildFromAll( scrDialog.gameObject, "Toggle_VideoRecord" ).GetComponent<UnityEngine.UI.Toggle>();
		MIO.tglRecordPlayVideo.isOn = MIO.recordPlayVideo;
		MIO.btnFaceCamera = MyObject.GetChildFromAll( scrDialog.gameObject, "Toggle_VideoFront" ).GetComponent<UnityEngine.UI.Button>();
		MIO.btcFaceCamera = MyObject.GetChildFromAll( scrDialog.gameObject, "Toggle_VideoFront" ).GetComponent<MyButtonCycle>();
		if( !Everyplay.FaceCamIsVideoRecordingSupported() ) {
			Destroy( MIO.btnFaceCamera.gameObject );

			GameObject go = MyObject.GetChildFromAll( scrDialog.gameObject, "Button_VideoFront" );
			Destroy( go );
		}
		else {
			MIO.btcFaceCamera.SelectItem( (int)MIO.useFaceCamera );

			if( !MIO.recordPlayVideo ) {
				MIO.btnFaceCamera.interactable = false;
			}
		}
	}

	/// <summary>
	/// The telop advances NOP → FADE_IN → SCROLL → FADE_OUT → NOP, once per TelopUpdate call.
	/// </summary>
	public enum TELOP_MODE {
		NOP = -1,
		FADE_IN = 0,
		SCROLL = 1,
		FADE_OUT = 2
	}
	public static TELOP_MODE telopMode = TELOP_MODE.NOP;
	public static GUIText txtTelop = null;
	public static GUITexture texTelop = null;
	static float telopSpeed = 0.2f;
	static float telopCount = 0.0f;
	/// <summary>
	/// The text and background objects are created only once and reused by later calls. The text
	/// starts just past the right edge, at x = 1 + its width as a fraction of the screen. The
	/// background height is the text height times margin. spd is the scroll speed in viewport
	/// widths per second.
	/// </summary>
	public static void TelopSetup( string mes, float y, float size, float margin, float spd, string textureName ) {
		// ロード
		if( txtTelop == null ) {
			txtTelop = (Instantiate( PfTelopText ) as GameObject).GetComponent<GUIText>();
			txtTelop.name = "TextTelop";
			ShadowTextSet( txtTelop, 0.015f );
		}

		// 初期化
		txtTelop.fontSize = (int)(size * Screen.height / defaultScreenSize.y);
		txtTelop.transform.GetChild(0).GetComponent<GUIText>().fontSize = txtTelop.fontSize;
		ShadowText( txtTelop, mes );
		UnityEngine.Rect screenRect = txtTelop.GetScreenRect();
		txtTelop.transform.position = new Vector3( 1.0f + screenRect.width / Screen.width, y, 0.0f );

		telopSpeed = spd;

		//**** 背景 ****

		// ロード
		if( texTelop == null ) {
			texTelop = (Instantiate( PfTelopBack ) as GameObject).GetComponent<GUITexture>();
			texTelop.name = "TelopBack";
		}

		// 初期化
		texTelop.texture = Resources.Load( "Texture/" + textureName ) as Texture2D;
		texTelop.transform.position = new Vector3( 0.5f, y, -2.0f );
		texTelop.transform.localScale = new Vector3( 1.0f, screenRect.height / Screen.height * margin, 1.0f );
		texTelop.color = Color.clear;

		telopMode = TELOP_MODE.FADE_IN;
	}
	public static void TelopClose() {
		if( txtTelop != null ) {
			Destroy( txtTelop.gameObject );
			txtTelop = null;
		}
		if( texTelop != null ) {
			Destroy( texTelop.gameObject );
			texTelop = null;
		}
		telopMode = TELOP_MODE.NOP;
		telopCount = 0.0f;
	}
	/// <summary>
	/// Must be called each frame after TelopSetup. TELOP_FADE_SPEED 3 makes each fade take about
	/// 1/3 s, and the background alpha moves between 0 and 0.5, since it is count/2.
	/// </summary>
	public static void TelopUpdate() {
		switch( telopMode ) {
		case TELOP_MODE.NOP:
			return;

		case TELOP_MODE.FADE_IN:
			telopCount += Time.deltaTime * TELOP_FADE_SPEED;
			texTelop.color = new Color( 0.5f, 0.5f, 0.5f, telopCount / 2.0f );
			if( 1.0f <= telopCount ) {
				telopMode = TELOP_MODE.SCROLL;
				telopCount = 0.0f;
			}
			break;

		case TELOP_MODE.SCROLL:
			txtTelop.transform.position += new Vector3( -Time.deltaTime * telopSpeed, 0.0f, 0.0f );
			// The text object is destroyed once its x passes 0, and only the background then fades
			// out.
			if( txtTelop.transform.position.x < 0.0f ) {
				Destroy( txtTelop.gameObject );
				txtTelop = null;
				telopMode = TELOP_MODE.FADE_OUT;
				telopCount = 0.0f;
			}
			break;

		case TELOP_MODE.FADE_OUT:
			telopCount += Time.deltaTime * TELOP_FADE_SPEED;
			texTelop.color = new Color( 0.5f, 0.5f, 0.5f, 0.5f - telopCount / 2.0f );
			if( 1.0f <= telopCount ) {
				Destroy( texTelop.gameObject );
				texTelop = null;
				telopMode = TELOP_MODE.NOP;
				telopCount = 0.0f;
			}
			break;
		}
	}

	/// <summary>
	/// Only one toast exists at a time: any object named "Toast" is destroyed before the new one is
	/// created.
	/// </summary>
	public static void ShowToast( string mes ) {
		GameObject objOld = GameObject.Find("Toast");
		if( objOld != null ) {
			Destroy( objOld );
		}
		GameObject go = Instantiate( PfToast );
		go.name = "Toast";
		go.GetComponent<MyToast>().message = mes;
	}

	public static void ShowToast( string mes, Vector3 pos ) {
		GameObject objOld = GameObject.Find("Toast");
		if( objOld != null ) {
			Destroy( objOld );
		}
		GameObject go = Instantiate( PfToast );
		go.name = "Toast";
		MyToast scr = go.GetComponent<MyToast>();
		scr.message = mes;
		// Places the toast at pos, with a size of 160 by 50.
		scr.SetTransform( pos, new Vector2( 160, 50 ));
	}

	/// <summary>
	/// Places the balloon in the screen half opposite the target: a target in the lower half
	/// (viewport y &lt; 0.5) puts the balloon at 0.75, otherwise at 0.25. The tail points at the
	/// target, with its depth pinned to -3 in a side view or its height pinned to 3 from above.
	/// </summary>
	public static void BalloonSetup( Signboard scr, string materialName, Vector3 pos, float hgt ) {
		Vector3 vps = Camera.main.WorldToViewportPoint( pos );
		float posY;
		if( vps.y < 0.5f ) {
			posY = 0.75f;
		} else {
			posY = 0.25f;
		}
		scr.BattiReset();
		scr.SetMaterial( "Balloon" + BalloonGetLanguageFooter() + "/" + materialName );
		scr.Init( new Vector3(0.5f, posY, hgt ) );
		scr.SetScaleFitX( 0.75f );
		if( Camera.main.transform.eulerAngles.x < 45.0f ) {
			scr.AddTailMove( 0.1f, 0.2f, new Vector3( pos.x, pos.y, -3f ), 1.5f, Color.white, Color.white );
		} else {
			scr.AddTailMove( 0.1f, 0.2f, new Vector3( pos.x, 3f, pos.z ), 1.5f, Color.white, Color.white );
		}
		BalloonSetFooter( scr );
	}
	public static void BalloonSetup( Signboard scr, string materialName, GameObject obj, float hgt ) {
		Vector3 pos = obj.transform.position;
		BalloonSetup( scr, materialName, pos, hgt );
		scr.SetTailObject( obj );
	}

	/// <summary>
	/// The balloon goes at the given viewport position. The tail always uses the top-down form with
	/// height 3, whatever the camera pitch.
	/// </summary>
	public static void BalloonSetup( Signboard scr, string materialName, Vector2 bln, Vector3 pos, float hgt ) {
		scr.BattiReset();
		scr.SetMaterial( "Balloon" + BalloonGetLanguageFooter() + "/" + materialName );
		scr.Init( new Vector3( bln.x, bln.y, hgt ) );
		scr.SetScaleFitX( 0.75f );
		scr.AddTailMove( 0.1f, 0.2f, new Vector3( pos.x, 3f, pos.z ), 1.5f, Color.white, Color.white );
		BalloonSetFooter( scr );
	}
	public static void BalloonSetup( Signboard scr, string materialName, Vector2 bln, GameObject obj, float hgt ) {
		BalloonSetup( scr, materialName, bln, Vector3.zero, hgt );
		scr.SetTailObject( obj );
	}

	/// <summary>
	/// Queues the shared animation: an instant fade-in, a pop to 1.2 that settles to 1.0, then a
	/// pulse to 1.1 and back that loops from the "Loop" label.
	/// </summary>
	private static void BalloonSetFooter( Signboard scr ) {
		scr.AddFadeIn( 0.0f, 0.0f );
		scr.AddZoom( 0.0f, 0.5f, new Vector3( 1.2f, 1.2f, 1.0f ) );
		scr.AddZoom( 0.5f, 0.5f, new Vector3( 1.0f, 1.0f, 1.0f ) );
		scr.AddLabel( 1.0f, "Loop" );
		scr.AddZoom( 1.0f, 1.0f, new Vector3( 1.1f, 1.1f, 1.0f ) );
		scr.AddZoom( 2.0f, 1.0f, new Vector3( 1.0f, 1.0f, 1.0f ) );
		scr.AddPeriod( 3.0f );
		scr.AddLoop( 3.0f, "Loop" );
	}

	static string[] balloonLanguage;
	public static void BalloonSetLanguage( string lang ) {
		balloonLanguage = lang.Split(new char[]{','});
	}
	/// <summary>
	/// An empty language footer means no suffix. A footer not listed by BalloonSetLanguage falls
	/// back to the "(Eng)" material folder. BalloonSetLanguage must be called first whenever the
	/// footer is nonempty, since Array.IndexOf throws on a null array.
	/// </summary>
	public static string BalloonGetLanguageFooter() {
		if( Localize.footerMulti == string.Empty ) {
			return string.Empty;
		}
		if( Array.IndexOf( balloonLanguage, Localize.footerMulti ) == -1 ) {
			return "(Eng)";
		}
		return Localize.footerMulti;
	}

	// 2015.10.22 GUI 2段組文章回りの共通化。
	public static void GuiBatchTowColumns( string txt1, string txt2, string sty1, string sty2, int subjectWidth ) {
		GUILayout.BeginHorizontal();
		GUILayout.Label( txt1, sty1, GUILayout.MinWidth( GetGuiPixelW( subjectWidth )), GUILayout.MaxWidth( GetGuiPixelW( subjectWidth )));
		GUILayout.Label( txt2, sty2 );
		GUILayout.EndHorizontal();
	}
}
