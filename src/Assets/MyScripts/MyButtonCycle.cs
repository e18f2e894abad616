/*
 * Cycles a button through parallel texture and text-key arrays, showing the chosen entry on the
 * child RawImage and the localized text on the child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyButtonCycle : MonoBehaviour {

	public Texture[] itemTexture;
	public string[] itemText;
	private bool befInteractable;
	public int index;

	Button cmpBtn;
	RawImage cmpRaw;
	Text cmpTxt;

	void Awake()
	{
		cmpBtn = GetComponent<Button>();
		cmpRaw = transform.FindChild("RawImage").GetComponent<RawImage>();
		cmpTxt = transform.FindChild("Text").GetComponent<Text>();
	}

	void Update () {
	
	}

	public void SelectItem( int num )
	{
		cmpRaw.texture = itemTexture[num];
		cmpTxt.text = Localize.GetText(itemText[num]);
		index = num;
	}

	public void SelectNext()
	{
		// Wraps by itemText length: with 3 entries, index 2 becomes 0.
		index = (index+1) % itemText.Length;
		SelectItem(index);
	}
}
