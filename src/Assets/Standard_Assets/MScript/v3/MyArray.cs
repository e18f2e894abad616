/*
 * Grows string and int arrays by one element, appending or inserting. Each call allocates a new
 * array and copies the input into it, so the caller must keep the returned array.
 */
using UnityEngine;

public class MyArray : MonoBehaviour {
	// ////////////////////
	// String 配列
	// ////////////////////
	public static string[] StrAdd(string[] list, string st) {
		string[] tmp;
		// A null list counts as empty and yields a one-element array.
		if (list == null) {
			tmp = new string[1];
		}
		else {
			tmp = new string[list.Length + 1];
			System.Array.Copy(list, tmp, list.Length);
		}
		
		tmp[tmp.Length - 1] = st;
		
		return tmp;
	}
	
	
	// 指定座標に挿入
	public static string[] StrIns(string[] list, string st, int ofs) {
		// Unlike the Add methods, list must not be null. An ofs at or past the end appends.
		if (list.Length <= ofs) {
			return StrAdd(list, st);
		}
		
		string[] tmp = new string[list.Length + 1];
		System.Array.Copy(list, tmp, list.Length);
		
		// Shifts everything after ofs up one slot from the top down: ({a, b, c}, x, 1) becomes {a,
		// b, c, c}, then {a, b, b, c}, then {a, x, b, c}.
		for (int i=tmp.Length - 1; ofs < i; --i) {
			tmp[i] = tmp[i-1];
		}
		tmp[ofs] = st;
		
		return tmp;
	}
	
	// ////////////////////
	// Int 配列
	// ////////////////////
	public static int[] IntAdd(int[] list, int vl) {
		int[] tmp;
		if (list == null) {
			tmp = new int[1];
		}
		else {
			tmp = new int[list.Length + 1];
			System.Array.Copy(list, tmp, list.Length);
		}
		
		tmp[tmp.Length - 1] = vl;
		
		return tmp;
	}
	
	
	// 指定座標に挿入
	public static int[] IntIns(int[] list, int vl, int ofs) {
		if (list.Length <= ofs) {
			return IntAdd(list, vl);
		}
		
		int[] tmp = new int[list.Length + 1];
		System.Array.Copy(list, tmp, list.Length);
		
		for (int i=tmp.Length - 1; ofs < i; --i) {
			tmp[i] = tmp[i-1];
		}
		tmp[ofs] = vl;
		
		return tmp;
	}
}
