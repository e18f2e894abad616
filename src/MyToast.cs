/*
 * Shows message for two seconds, fades the Panel's CanvasGroup out over half a second, and
 * destroys itself at 2.5 seconds. message must be set before Start copies it into Text, and
 * SetTransform relies on Awake having found Panel.
 */
using UnityEngine;
using UnityEngine.UI;

// 短いメッセージ：しばらく表示して消える
public class MyToast : MonoBehaviour {
	private const float TIME_DISP = 2.0f;
	private const float TIME_FADE = 0.5f;

	public string message = string.Empty;
	float count;
	CanvasGroup cmpGrp;
	RectTransform cmpRct;

	void Awake() {
		GameObject objPanel = MyObject.GetChildFromAll(gameObject, "Panel");
		cmpGrp = objPanel.GetComponent<CanvasGroup>();
		cmpRct = objPanel.GetComponent<RectTransform>();
	}

	void Start() {
		MyObject.GetChildFromAll(gameObject, "Text").GetComponent<Text>().text = message;
	}

	void Update() {
		count += Time.deltaTime;
		if(TIME_DISP <= count) {
			cmpGrp.alpha = Mathf.Lerp(1f, 0f, (count - TIME_DISP) / TIME_FADE);
		}
		if(TIME_DISP + TIME_FADE <= count) {
			Destroy(gameObject);
		}
	}

	public void SetTransform(Vector3 pos, Vector2 size) {
		cmpRct.position = pos;
		cmpRct.sizeDelta = size;
	}
}
