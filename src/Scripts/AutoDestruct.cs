using UnityEngine;

/// <summary>
/// Requires a ParticleSystem on this object; the object is destroyed once it has stopped emitting.
/// </summary>
public class AutoDestruct : MonoBehaviour {
    ParticleSystem par;

	// Use this for initialization
	void Awake () {
        par = gameObject.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!par.IsAlive() ) Destroy(this.gameObject);
	}
}
