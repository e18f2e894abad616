/*
 * Holds background music as a static array of AudioSources on this object, indexed by Game.BGM.
 * Awake fills the array, calls Game.SetMusic and restores the saved mute flag. The static methods
 * play, resume, stop and mute tracks by index.
 */
using UnityEngine;

public class Music : MonoBehaviour {
	public static AudioSource[] music = null;
	public static bool mute;

	void Awake () {
		// BGM(AudioSource.clip)のセット - play()を使うならstop()せよ
		for(int i=0; i<5; i++) {	// BGM数
			AudioSource audio = gameObject.AddComponent<AudioSource>();
			audio.playOnAwake = false;
		}
		// GetComponents returns every AudioSource on the object, including any already there, so
		// Game.BGM values must match their positions.
		music = GetComponents<AudioSource>();

		Game.SetMusic();
		// The stored int is 0 unless set, so music starts unmuted; any nonzero value mutes.
		Mute(System.Convert.ToBoolean(PlayerPrefs.GetInt("MuteMusic", 0)));
	}

	public static void Set(Game.BGM num, string fileName, float vol, float pitch, bool loop) {
		// Loads from a Resources "Music" folder. If the clip is missing, the error is logged and
		// the earlier volume, pitch and loop are kept.
		music[(int)num].clip = Resources.Load("Music/"+fileName) as AudioClip;
		if(music[(int)num].clip == null) {
			Debug.LogError("Not found "+fileName);
			return;
		}
		music[(int)num].volume = vol;
		music[(int)num].pitch = pitch;
		music[(int)num].loop = loop;
	}

	public static void Play(Game.BGM num) {
		music[(int)num].Play();
	}
	public static void Play(Game.BGM num, float vol) {
		music[(int)num].volume = vol;
		music[(int)num].Play();
	}
	public static void Play(Game.BGM num, float pth, float vol) {
		music[(int)num].pitch = pth;
		music[(int)num].volume = vol;
		music[(int)num].Play();
	}

	public static void Cont(Game.BGM num) {
		// Starts only if not playing, so calling it every frame never restarts a running track.
		if(!music[(int)num].isPlaying) {
			music[(int)num].Play();
		}
	}
	public static void Cont(Game.BGM num, float pth, float vol) {
		// Pitch and volume apply even when the track is already playing.
		music[(int)num].pitch = pth;
		music[(int)num].volume = vol;
		if(!music[(int)num].isPlaying) {
			music[(int)num].Play();
		}
	}

	public static void Stop(Game.BGM num) {
		music[(int)num].Stop();
	}

	// 全BGM停止
	public static void Stop() {
		for(int i=0; i<music.Length; i++) {
			music[i].Stop();
		}
	}
	public static void StopOther(Game.BGM num) {
		for(int i=0; i<music.Length; i++) {
			if(i != (int)num) {
				music[i].Stop();
			}
		}
	}

	public static void Pause(Game.BGM num) {
		music[(int)num].Pause();
	}

	public static void Mute(bool flg) {
		for(int i=0; i<music.Length; i++) {
			music[i].mute = flg;
		}
		mute = flg;
	}
}
