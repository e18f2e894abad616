/*
 * Keeps a static key-to-message log and writes it, one "key : message" line per entry, into this
 * object's GUIText. Any script can call the static methods, and each change rebuilds the whole
 * text.
 */
using UnityEngine;

public class Dbg : MonoBehaviour
{
	#region Debug

	// 表示・非表示設定
	public static bool IsVisible;
	public bool visible = true;
	public bool menuEnabled = true;

	static System.Collections.Generic.Dictionary<string, string> log = new System.Collections.Generic.Dictionary<string, string>();
	static GUIText cmpTxt;

	void Start()
	{
		cmpTxt = GetComponent<GUIText>();
		// 表示フラグで非表示設定
		if(!visible){
			GetComponent<GUIText>().enabled=false;
		}
		IsVisible = visible;
	}

	public static void AddLog(string key, string mes)
	{
		// The indexer adds or overwrites, so one key holds only its latest message.
		log[key] = mes;
		Disp();
	}

	public static void RemoveLog(string key)
	{
		log.Remove(key);
		Disp();
	}

	public static void ClearLog()
	{
		log.Clear();
		Disp();
	}

	static void Disp()
	{
		// When hidden or before Start has run, entries are still kept and show up on the next
		// change after Start.
		if(!IsVisible || cmpTxt == null){
			return;
		}
		string txt = string.Empty;
		foreach(string key in log.Keys){
			txt += key + " : " + log[key] + "\n";
		}
		cmpTxt.text = txt;
	}

	public static void DrawRect(Rect rect, Color col)
	{
		// GUI.color stays set for later GUI drawing in the same pass.
		GUI.color = col;
		GUI.DrawTexture(rect, Texture2D.whiteTexture);
	}

	#endregion	// Debug
}
