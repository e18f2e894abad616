/*
 * Static helpers that search a GameObject's hierarchy by exact or partial name, plus helpers that
 * switch on a toggle among a group's children. The searches are depth-first and visit each child
 * and then its subtree before the next sibling. They never test the starting object itself. The
 * extension class forwards to two of the searches.
 */
using UnityEngine;
using System.Collections;

public class MyObject : MonoBehaviour {

    /// <summary>
    /// Returns the first match in depth-first order, or null when no descendant has that name.
    /// </summary>
    public static GameObject GetChildFromAll(GameObject obj, string nam)
    {
        foreach (Transform c  in obj.transform)
        {
            if (c.gameObject.name == nam) return c.gameObject;
            if (c.childCount <= 0) { continue;  }
            GameObject tmp = GetChildFromAll(c.gameObject, nam);
            if (tmp != null) return tmp;
        }
        return null;
    }
    public static GameObject GetChildFromAll(MyCanvas cmp, string nam)
    {
        return GetChildFromAll(cmp.gameObject, nam);
    }
    public static GameObject GetChildFromAllContain(GameObject obj, string nam)
    {
        foreach (Transform c in obj.transform)
        {
            // Substring match; logs "Match" each time one is found.
            if (c.gameObject.name.Contains(nam)) { print("Match"); return c.gameObject; }
            if (c.childCount <= 0) { continue; }
            GameObject tmp = GetChildFromAllContain(c.gameObject, nam);
            if (tmp != null) return tmp;
        }
        return null;
    }

    /// <summary>
    /// Collects every descendant with the exact name in the same depth-first order; returns an
    /// empty array when none match.
    /// </summary>
    public static GameObject[] GetChildsFromAll(GameObject obj, string nam)
    {
		ArrayList ret = new ArrayList();

        foreach (Transform c in obj.transform)
        {
			if (c.gameObject.name == nam) ret.Add(c.gameObject);
            
			if (c.childCount <= 0) continue;
			GameObject[] obs = GetChildsFromAll(c.gameObject, nam);
			for (int i = 0; i < obs.Length; i++)
			{
				ret.Add(obs[i]);
			}
		}

		GameObject[] arr = (GameObject[])ret.ToArray(typeof(GameObject));
		return arr;
    }
	
	public static GameObject[] GetChildsFromAllContain(GameObject obj, string nam)
	{
		ArrayList ret = new ArrayList();
		
		foreach (Transform c in obj.transform)
		{
			if (c.gameObject.name.Contains(nam)) ret.Add(c.gameObject);
			if (c.childCount <= 0) continue;
			GameObject[] obs = GetChildsFromAllContain(c.gameObject, nam);
			for (int i = 0; i < obs.Length; i++)
			{
				ret.Add(obs[i]);
			}
		}
		
		GameObject[] arr = (GameObject[])ret.ToArray(typeof(GameObject));
		return arr;
	}

    /// <summary>
    /// Switches on the Toggle on the child at index; the child must exist and carry a Toggle.
    /// </summary>
    public static void ToggleSet(GameObject obj, int index)
    {
        obj.transform.GetChild(index).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
    }
    public static void ToggleSet(GameObject obj, bool flag)
    {
        // true selects child 1 and false selects child 0.
        obj.transform.GetChild((flag) ? 1 : 0).GetComponent<UnityEngine.UI.Toggle>().isOn = true;
    }
}

public static class MyObjectExtension {
    public static GameObject GetChildFromAll(this GameObject obj, string nam)
    {
        return MyObject.GetChildFromAll(obj, nam);
    }
    public static GameObject[] GetChildsFromAllContain(this GameObject obj, string nam)
    {
        return MyObject.GetChildsFromAllContain(obj, nam);
    }
}
