/*
 * Animates a GUITexture by showing texture frames in turn, each for termChange seconds, and
 * pulsing its scale by ±5%. SetUp places it, sizes it square on screen and leaves it hidden;
 * SetActive toggles both the GameObject and this component.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {
	public Texture2D[] texture;
	public float termChange;

	float maxRepeat;
	int nowPattrern;

	float count;
	float sclCount;
	Vector2 defScl;

	GUITexture cmpTex;
	
	// ////////////////////
	void Awake() {
		// キャッシュ
		cmpTex = GetComponent<GUITexture>();
		// One full cycle: 4 textures at 0.25 s give 1 s, and count 0.6 then shows frame 2.
		maxRepeat = texture.Length * termChange;
	}
	
	// ////////////////////
	void Update() {
		count += Time.deltaTime;
		float tt = Mathf.Repeat(count, maxRepeat);
		int pattern = (int)(tt / termChange);
		if (nowPattrern != tt) {
			cmpTex.texture = texture[pattern];
			nowPattrern = pattern;
		}
		cmpTex.enabled = true;

		float tmpX = 1f + (Mathf.Cos(sclCount * 3f) * 0.05f);
		float tmpY = 1f + (Mathf.Cos(sclCount * 3f) * 0.05f);
		transform.localScale = new Vector3(defScl.x * tmpX, defScl.y * tmpY, 1f);

		sclCount += Time.deltaTime;
	}
	
	// ////////////////////
	public void SetUp(Vector2 pos, float wid) {
		transform.position = pos;
		float sclX = wid;
		// GUITexture scale is a fraction of screen width and height, so multiplying Y by
		// width/height makes it square: 0.1 on 1920×1080 gives 0.178, 192 pixels both ways.
		float sclY = wid * Screen.width / Screen.height;
		defScl = new Vector2(sclX, sclY);
		transform.localScale = new Vector3(sclX, sclY, 1f);
		count = 0f;

		SetActive(false);
	}
	
	// ////////////////////
	public void SetActive(bool flg) {
		if (flg) {
			gameObject.SetActive(true);
			enabled = true;
		}
		else {
			gameObject.SetActive(false);
			enabled = false;
		}
	}
}
