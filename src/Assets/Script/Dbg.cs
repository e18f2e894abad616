using UnityEngine;

public class Dbg : MonoBehaviour
{
	#region Debug

	// 表示・非表示設定
	public static bool IsVisible;
	public bool visible = true;
	public bool menuEnabled = true;

	void Start()
	{
		// 表示フラグで非表示設定
		if(!visible){
			GetComponent<GUIText>().enabled=false;
		}
		IsVisible = visible;
	}

	public static void AddLog(string key, string mes)
	{
	}

	public static void RemoveLog(string key)
	{
	}

	public static void ClearLog()
	{
	}

	public static void DrawRect(Rect rect, Color col)
	{
	}

	#endregion	// Debug
}
