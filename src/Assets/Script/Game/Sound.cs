/*
 * Holds sound effects in two static pools on this object. One has 22 sources indexed by Game.SE;
 * the other is sized by Sound.SE.MAX and indexed by Sound.SE. Each method has an overload per enum
 * type, and the enum type picks the pool. Awake builds both pools, loads the Sound.SE clips, calls
 * Game.SetSound and restores the saved mute flag.
 */
using UnityEngine;

public class Sound : MonoBehaviour {
	/// <summary>
	/// MAX is the count of effects, not a sound, and sizes soundSys.
	/// </summary>
	public enum SE {
		DECIDE,
		CANCEL,
		CURSOR,
		CLICK,
		PAUSE,
		TIPS,
		BEEP,
		DISP_CAPTURE,
		MAX
	};

	private static AudioSource[] sound = null;
	private static AudioSource[] soundSys;
	public static bool mute;

	void Awake () {
		// SE(AudioSource.clip)のセット
		sound = new AudioSource[22];
		for(int i=0; i<22; i++) {
			AudioSource audio = gameObject.AddComponent<AudioSource>();
			audio.playOnAwake = false;
			sound[i] = audio;
		}
		soundSys = new AudioSource[(int)SE.MAX];
		for(int i=0; i<(int)SE.MAX; i++) {
			AudioSource audio = gameObject.AddComponent<AudioSource>();
			audio.playOnAwake = false;
			soundSys[i] = audio;
		}
		Set(SE.DECIDE, "Decide", 1.0f, 1.0f);
		Set(SE.CANCEL, "Cancel", 1.0f, 1.0f);
		Set(SE.CURSOR, "Cursor", 1.0f, 1.0f);
		Set(SE.CLICK, "Click", 1.0f, 1.0f);
		Set(SE.PAUSE, "Pause", 1.0f, 1.0f);
		Set(SE.TIPS, "Tips", 1.0f, 1.0f);
		Set(SE.BEEP, "Beep", 1.0f, 1.0f);
		Set(SE.DISP_CAPTURE, "DispCapture", 1.0f, 1.0f);

		Game.SetSound();
		// The stored int is 0 unless set, so sounds start unmuted.
		Mute(System.Convert.ToBoolean(PlayerPrefs.GetInt("MuteSound", 0)));
	}

	/// <summary>
	/// Fills the Game.SE pool from a Resources "Sound" folder. If the clip is missing, the error is
	/// logged and the source is left unchanged.
	/// </summary>
	public static void Set(Game.SE num, string fileName, float vol, float pth) {
		sound[(int)num].clip = Resources.Load("Sound/"+fileName) as AudioClip;
		if(sound[(int)num].clip == null) {
			Debug.LogError("Not found "+fileName);
			return;
		}
		sound[(int)num].volume = vol;
		sound[(int)num].pitch = pth;
		// Resets looping, which is the only thing that undoes PlayLoop for this source.
		sound[(int)num].loop = false;
	}
	/// <summary>
	/// Same as the overload above but for the Sound.SE pool.
	/// </summary>
	public static void Set(SE num, string fileName, float vol, float pth) {
		soundSys[(int)num].clip = Resources.Load("Sound/"+fileName) as AudioClip;
		if(soundSys[(int)num].clip == null) {
			Debug.LogError("Not found "+fileName);
			return;
		}
		soundSys[(int)num].volume = vol;
		soundSys[(int)num].pitch = pth;
		soundSys[(int)num].loop = false;
	}

	public static void Play(Game.SE num) {
		sound[(int)num].Play();
	}
	public static void Play(SE num) {
		soundSys[(int)num].Play();
	}

	public static void Play(Game.SE num, float pth) {
		sound[(int)num].pitch = pth;
		sound[(int)num].Play();
	}
	public static void Play(SE num, float pth) {
		soundSys[(int)num].pitch = pth;
		soundSys[(int)num].Play();
	}

	/// <summary>
	/// The new pitch and volume stay on the source for later Play calls that do not set them.
	/// </summary>
	public static void Play(Game.SE num, float pth, float vol) {
		sound[(int)num].pitch = pth;
		sound[(int)num].volume = vol;
		sound[(int)num].Play();
	}
	public static void Play(SE num, float pth, float vol) {
		soundSys[(int)num].pitch = pth;
		soundSys[(int)num].volume = vol;
		soundSys[(int)num].Play();
	}

	public static bool Check(Game.SE num) {
		return sound[(int)num].isPlaying;
	}
	public static bool Check(SE num) {
		return soundSys[(int)num].isPlaying;
	}

	/// <summary>
	/// loop stays true after this, so later Play calls on the same source keep looping until Set is
	/// called again.
	/// </summary>
	public static void PlayLoop(Game.SE num) {
		sound[(int)num].Play();
		sound[(int)num].loop = true;
	}
	public static void PlayLoop(SE num) {
		soundSys[(int)num].Play();
		soundSys[(int)num].loop = true;
	}

	public static void Stop(Game.SE num) {
		sound[(int)num].Stop();
	}
	public static void Stop(SE num) {
		soundSys[(int)num].Stop();
	}

	/// <summary>
	/// Stops both pools, unlike the single-index overloads.
	/// </summary>
	public static void Stop() {
		for(int i=0; i<sound.Length; i++) {
			sound[i].Stop();
		}
		for(int i=0; i<soundSys.Length; i++) {
			soundSys[i].Stop();
		}
	}

	public static void Pause(Game.SE num) {
		sound[(int)num].Pause();
	}
	public static void Pause(SE num) {
		soundSys[(int)num].Pause();
	}

	/// <summary>
	/// Mutes both pools and records the flag in the static mute field.
	/// </summary>
	public static void Mute(bool flg) {
		for(int i=0; i<sound.Length; i++) {
			sound[i].mute = flg;
		}
		for(int i=0; i<soundSys.Length; i++) {
			soundSys[i].mute = flg;
		}
		mute = flg;
	}
}
