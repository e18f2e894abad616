/*
 * Draws a mouse cursor as a GUITexture that follows the pointer and fades in or out with the Left
 * Shift key. It also saves a screenshot when F is pressed.
 */
using UnityEngine;

public class MovieCursor : MonoBehaviour {
	/// <summary>
	/// Needs at least two textures: index 0 for the idle cursor and 1 while the left button is
	/// held.
	/// </summary>
	public Texture2D[] texture;
	public bool reverse;

	/// <summary>
	/// Passed to CaptureScreenshot as the resolution multiplier; 1 keeps screen size.
	/// </summary>
	public int superSize = 1;

	/// <summary>
	/// Velocity state for SmoothDamp, shared by both fades so a switch in direction continues
	/// smoothly.
	/// </summary>
	private float vel=0f;
	private GUITexture cmpTex;


	void Awake() {
		cmpTex = GetComponent<GUITexture>();
		cmpTex.texture = texture[0];
	}

	void Update() {
		// スクリーンショット出力
		if (Input.GetKeyDown (KeyCode.F)) {
			string fname = "Ss_" + System.DateTime.Now.ToString("yyMMdd-HHmmss") + ".png";
			Application.CaptureScreenshot (fname, superSize);
			print ("Screen Shot -> " + fname);
		}
		// With reverse false, the cursor fades out while Shift is up and appears while Shift is
		// held. Setting reverse true swaps this.
		if (Input.GetKey (KeyCode.LeftShift) == reverse) {
			GetComponent<GUITexture> ().enabled = true;
			cmpTex.color = new Color (cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, Mathf.SmoothDamp (cmpTex.color.a, 0.0f, ref vel, 0.05f));

			return;
		} else {
			GetComponent<GUITexture> ().enabled = true;
			cmpTex.color = new Color (cmpTex.color.r, cmpTex.color.g, cmpTex.color.b, Mathf.SmoothDamp (cmpTex.color.a, 1.0f, ref vel, 0.05f));

			// Viewport coordinates run 0 to 1, the space a GUITexture is placed in.
			this.transform.position = Camera.main.ScreenToViewportPoint (Input.mousePosition);

			if (Input.GetMouseButton (0)) {
				cmpTex.texture = texture [1];
			} else {
				cmpTex.texture = texture [0];
			}
		}
	}
}
