/*
 * Static geometry and number helpers: a direction angle between two points, a segment crossing
 * test built from a signed side-of-line test, the point where two lines meet, a draw of distinct
 * random integers, index-returning selection sorts, and generators for growing level tables.
 * Nothing keeps state between calls. GetCrossPoint solves for the meeting point of the two
 * infinite lines and does not itself check that the segments cross.
 */
using UnityEngine;

public class Mathm : MonoBehaviour {
	/// <summary>
	/// 2つの位置関係から角度を生成する
	/// </summary>
	/// <param name="p1">始点</param>
	/// <param name="p2">終点</param>
	public static float GetAngle(Vector2 p1, Vector2 p2) {
		float dx = p2.x - p1.x;
		float dy = p2.y - p1.y;
		float rad = Mathf.Atan2(dy, dx);
		// Atan2 gives degrees in (-180, 180] counterclockwise from +x, so negating and adding 270
		// lands in [90, 450). For example, p2 to the right of p1 gives 0 → 270, above gives 90 →
		// 180, and below gives -90 → 360.
		float angle = -(rad * Mathf.Rad2Deg) + 270f;
		return angle;
	}
	
	/// <summary>
	/// ベクトルの始点と終点から線分の交差判定を行う
	/// </summary>
	/// <param name="p1">ベクトル1：始点</param>
	/// <param name="v1">ベクトル1：終点</param>
	/// <param name="p2">ベクトル2：始点</param>
	/// <param name="v2">ベクトル2：終点</param>
	public static bool CheckCrossingOver(Vector2 p1, Vector2 v1, Vector2 p2, Vector2 v2) {
		// Segments cross when each one's endpoints fall on opposite sides of the other's line. A
		// side result of 0 differs from ±1, so an endpoint lying exactly on the other line can
		// still count, while fully collinear segments (both 0) never do.
		if (CheckPointLine(p1, v1, p2) != CheckPointLine(p1, v1, v2) && CheckPointLine(p2, v2, p1) != CheckPointLine(p2, v2, v1)) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// 点と線分の位置関係
	/// </summary>
	/// <param name="a">ベクトル1：始点</param>
	/// <param name="b">ベクトル1：終点</param>
	/// <param name="c">判定する点</param>
	public static int CheckPointLine(Vector2 a, Vector2 b, Vector2 c) {
		Vector2 v0 = new Vector2(b.x - a.x, b.y - a.y);
		Vector2 v1 = new Vector2(c.x - a.x, c.y - a.y);
		
		// Sign of the 2D cross product of a→b and a→c: 1 when c is left of the direction a→b, -1
		// when right, 0 when on the line. For a=(0,0), b=(1,0), c=(0,1) it is 1*1-0*0 = 1.
		if (v0.x * v1.y - v0.y * v1.x > 0) {
			return 1;
		} else if (v0.x * v1.y - v0.y * v1.x < 0) {
			return -1;
		} else {
			return 0;
		}
	}
	
	/// <summary>
	/// ベクトルの始点と終点から交点を通る位置情報
	/// </summary>
	/// <param name="a">ベクトル1：始点</param>
	/// <param name="b">ベクトル1：終点</param>
	/// <param name="c">ベクトル2：始点</param>
	/// <param name="d">ベクトル2：終点</param>
	public static Vector2 GetCrossPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 d) {
		// t is the position along a→b where the lines meet (0 at a, 1 at b). The denominator is
		// the cross product of the two directions, so parallel lines make it zero and t infinite
		// or NaN.
		float t = ((d.y - c.y) * (c.x - a.x) - (d.x - c.x) * (c.y - a.y)) / ((b.x - a.x) * (d.y - c.y) - (b.y - a.y) * (d.x - c.x));
		
		Vector2 cross;
		cross.x = a.x + t * (b.x - a.x);
		cross.y = a.y + t * (b.y - a.y);
		
		return cross;
	}

	
	// ////////////////////
	// createHand(7) からランダムで５枚取得
	// Mathm.GetRandomCard(1, 7, 5);
	// ////////////////////
	public static int[] GetRandomCard(int min, int max, int num) {
		// The range is inclusive, and num must not exceed max - min + 1 or the last loop reads
		// past res1. For (1, 7, 5), 1..7 are shuffled and the first five are returned, all
		// distinct.
		int[] res1 = new int[max - min + 1];	// 抽出元
		int[] res2 = new int[num];				// 返す値

		// 最初に詰める
		for (int i = 0; i < res1.Length; ++i) {
			res1[i] = min + i;
		}

		// シャッフル
		for (int i = 0; i < res1.Length; ++i) {
			int n1 = i;
			// Random.Range with ints excludes its upper bound, so slot i swaps with any slot from
			// i to the end, giving every ordering equal odds.
			int n2 = Random.Range(i, res1.Length);
			
			int temp = res1[n1];
			res1[n1] = res1[n2];
			res1[n2] = temp;
		}

		// 指定された数を抽出
		for (int i = 0; i < num; ++i) {
			res2[i] = res1[i];
		}

		return res2;
	}
	
	// ////////////////////
	// 昇順
	// ////////////////////
	public static int[] SortAscending(int[] list) {
		// Returns positions into list, smallest value first, not the values themselves: {30, 10,
		// 20} gives {1, 2, 0}. Each pass scans every unused entry, and on ties the strict < picks
		// the lower index.
		int[] res = new int[list.Length];
		bool[] tga = new bool[list.Length];
		
		for (int i=0; i<list.Length; ++i) {
			int id = -1;
			int val = int.MaxValue;
			
			// canditate
			for (int j=0; j<list.Length; ++j) {
				if (list[j] < val && tga[j] == false) {
					val = list[j];
					id = j;
				}
			}
			
			res[i] = id;
			tga[id] = true;
		}
		
		return res;
	}
	
	// ////////////////////
	// 降順
	// ////////////////////
	public static int[] SortDecending(int[] list) {
		int[] res = new int[list.Length];
		bool[] tga = new bool[list.Length];
		
		for (int i=0; i<list.Length; ++i) {
			int id = -1;
			// Mirror of SortAscending: {30, 10, 20} gives {0, 2, 1}.
			int val = int.MinValue;
			
			// canditate
			for (int j=0; j<list.Length; ++j) {
				if (val < list[j] && tga[j] == false) {
					val = list[j];
					id = j;
				}
			}
			
			res[i] = id;
			tga[id] = true;
		}
		
		return res;
	}
	
	
	// ////////////////////
	// 必要経験値決め
	// tempArray = Mathm.MakeLevelTable(30, 1,   5000, 1,   2, 7, 1.20f);	// やや尖った合成で単調に増加していく派手なプロチェン
	// tempArray = Mathm.MakeLevelTable(45, 1,   6000, 2,   1, 2, 1.10f);	// ゆるい
	// ////////////////////
	public static int[] MakeLevelTable(int size, int min, int max, int addPts, int trmStep, int trmRest, float rateRest) {
		// vNow starts at 1 and each entry stores it floored before that step's add and multiply;
		// trmStep and trmRest must be nonzero for the modulo. (45, 1, 6000, 2, 1, 2, 1.10f) gives
		// 1, 3, 5, 7, 10 as vNow goes 3, 5.5, 7.5, 10.45.
		int[] val = new int[size];
		float vNow = 1.0f;
		for (int i=0; i<size; ++i) {
			val[i] = (int)Mathf.Floor(vNow);

			// 増
			if ((i+1) % trmStep == 0) {vNow += addPts;}

			// 乗
			if ((i+1) % trmRest == 0) {vNow *= rateRest;}

			// 指定範囲内
			vNow = Mathf.Clamp(vNow, min, max);
		}
		return val;
	}
	
	// ////////////////////
	// 必要経験値決め
	// tempArray = Mathm.MakeLevelTable(30, 1,   5000, 1,   2, 7, 1.20f);	// やや尖った合成で単調に増加していく派手なプロチェン
	// tempArray = Mathm.MakeLevelTable(45, 1,   6000, 2,   1, 2, 1.10f);	// ゆるい
	// ////////////////////
	public static float[] MakeLevelTable(int size, float min, float max, float addPts, int trmStep, int trmRest, float rateRest) {
		// Same stepping without flooring, so the same arguments give 1, 3, 5.5, 7.5, 10.45.
		float[] val = new float[size];
		float vNow = 1.0f;
		for (int i=0; i<size; ++i) {
			val[i] = vNow;
			
			// 増
			if ((i+1) % trmStep == 0) {vNow += addPts;}
			
			// 乗
			if ((i+1) % trmRest == 0) {vNow *= rateRest;}
			
			// 指定範囲内
			vNow = Mathf.Clamp(vNow, min, max);
		}
		return val;
	}
}
