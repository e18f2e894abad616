/*
 * Dims a material while the rigidbody is awake and restores its starting colors when the body
 * sleeps. Only the _Color and _TintColor properties the shader has are touched, and only when the
 * sleep state changes.
 */
using UnityEngine;

public class SleepView : MonoBehaviour {
	/// <summary>
	/// Optional; when unset, this object's own renderer is tinted.
	/// </summary>
	public GameObject target;

	/// <summary>
	/// Starts true, so a body awake on its first frame is dimmed at once, while one already asleep
	/// gets no write.
	/// </summary>
	private bool befSleep = true;
	private Color defaultColor;
	private Color defaultTintColor;
	private Rigidbody cmpRig;
	private Material cmpMat;


	void Awake() {
		cmpRig = GetComponent<Rigidbody>();
		if(target != null) {
			cmpMat = target.GetComponent<Renderer>().material;
		} else {
			cmpMat = GetComponent<Renderer>().material;
		}
		if(cmpMat.HasProperty("_Color")) {
			defaultColor = cmpMat.GetColor("_Color");
		}
		if(cmpMat.HasProperty("_TintColor")) {
			defaultTintColor = cmpMat.GetColor("_TintColor");
		}
	}

	void Update() {
		if(befSleep != cmpRig.IsSleeping()) {
			befSleep = cmpRig.IsSleeping();
			if(befSleep) {
				if(cmpMat.HasProperty("_Color")) {
					cmpMat.SetColor("_Color", defaultColor);
				}
				if(cmpMat.HasProperty("_TintColor")) {
					cmpMat.SetColor("_TintColor", defaultTintColor);
				}
			} else {
				if(cmpMat.HasProperty("_Color")) {
					// Halves each RGB channel and sets alpha to 0.5; for example, white becomes
					// (0.5, 0.5, 0.5, 0.5).
					cmpMat.SetColor("_Color", new Color(defaultColor.r/2, defaultColor.g/2, defaultColor.b/2, 0.5f));
				}
				if(cmpMat.HasProperty("_TintColor")) {
					// Only the tint alpha is halved; its RGB is kept.
					cmpMat.SetColor("_TintColor", new Color(defaultTintColor.r, defaultTintColor.g, defaultTintColor.b, defaultTintColor.a/2));
				}
			}
		}
	}
}
