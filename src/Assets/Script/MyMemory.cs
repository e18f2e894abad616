/*
 * Every frame, reads the Mono and total memory figures from the Profiler and writes the same
 * formatted text to this object's GUIText and to four child GUITexts named Outline_0 to Outline_3.
 */
using UnityEngine;

public class MyMemory : MonoBehaviour
{
	private const int outImgNum     = 4;
	private GUIText[] objOut        = new GUIText[outImgNum];

	void Awake()
	{
		for (int i = 0; i < outImgNum; i++) {
			// Each child must exist and carry a GUIText, or Awake fails.
			objOut [i] = MyObject.GetChildFromAll (gameObject, "Outline_" + i.ToString ()).GetComponent<GUIText> ();
		}
	}

	void Update ()
	{
		uint monoUsed = UnityEngine.Profiler.GetMonoUsedSize();
		uint monoHeap = UnityEngine.Profiler.GetMonoHeapSize();
		uint allUsed = UnityEngine.Profiler.GetTotalAllocatedMemory();
		uint allHeap = UnityEngine.Profiler.GetTotalReservedMemory();
		
		// Integer division gives whole kilobytes. For example, 2,097,152 bytes used of 4,194,304
		// prints 0,002,048/0,004,096 kb(50.0%). A heap size of 0 gives a percent of NaN or
		// Infinity.
		string debugText = string.Format ("mono:{0:0,000,000}/{1:0,000,000} kb({2:00.0}%)\ntotal:{3:0,000,000}/{4:0,000,000} kb({5:00.0}%)\n",
		                           monoUsed / 1024, monoHeap / 1024,
		                           100 * (double)monoUsed / monoHeap,
		                           allUsed / 1024, allHeap / 1024,
		                           100 * (double)allUsed / allHeap);
		
		GetComponent<GUIText> ().text = debugText;
		for (int i = 0; i < outImgNum; i++) {
			objOut [i].text = debugText;
		}
	}
}
