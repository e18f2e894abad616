/*
 * Drives dialogs from MUI.DialogSetup by stepping frames with Run. The first test shows that
 * DialogUpdate returns an empty string while waiting and the pressed button's index once one is
 * chosen, after which the dialog fades away. A press over the corner button gives "Cancel", and
 * Escape reaches a menu as "#Escape". The second test shows how button spec strings shape the
 * panel: "{", "}" and "#" add left, right or both icons, "(n)" sets the line height, "|" ends a
 * line, "-" makes an empty line and a trailing "_" locks a button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class DialogTests : LibraryTest {
	[Fact]
	public void DialogReturnsThePressedButtonThenFadesAway() {
		// "{Yes" is button 0 and "{No(120)|" is button 1, so pressing "No" makes DialogUpdate
		// return "1".
		MUI.DialogSetup("Ask", "Quit now?", "MyDialog", "{Yes", "{No(120)|");
		Run(40);
		Assert.Equal("Quit now?", MyObject.GetChildFromAll(Dialog(), "TextMessage").GetComponent<Text>().text);
		Assert.Equal(string.Empty, MUI.DialogUpdate());
		Assert.True(Scene.Press("No"));
		Assert.Equal("1", MUI.DialogUpdate());
		Assert.False(MUI.IsDialog);
		// The touch lock is already 0.5 right after the answer, before the 40 frames of fade have
		// run.
		Assert.Equal(0.5f, Game.touchLock);
		Run(40);
		Assert.Null(GameObject.Find("Dialog_Ask"));

		CornerButton corner = GameObject.Find("GalbenorButton").GetComponent<CornerButton>();
		corner.FadeIn();
		Run(40);
		corner.Push();
		MUI.DialogSetup("Menu", "Studio", "MyDialog", "{Back|");
		Run(40);
		Assert.Equal(string.Empty, MUI.DialogUpdate(corner));
		// The mouse goes to 90% across and 93% up the screen. With the button down there,
		// DialogUpdate(corner) returns "Cancel" instead of the empty string it gave before.
		Input.mousePosition = new Vector3(0.9f * Screen.width, 0.93f * Screen.height, 0f);
		Input.SetMouseButton(0, true);
		Assert.Equal("Cancel", MUI.DialogUpdate(corner));
		Input.SetMouseButton(0, false);
		Run(40);
		Assert.Null(GameObject.Find("Dialog_Menu"));

		MyCanvas menu = GameObject.Find("Menu").GetComponent<MyCanvas>();
		Scene.Key(KeyCode.Escape);
		Input.SetKey(KeyCode.Escape, true);
		Assert.Equal("#Escape", menu.MenuUpdate());
	}

	[Fact]
	public void ButtonSpecGivesIconsLocksLinesAndHeights() {
		// Button indices count across all lines: Back 0, Next 1, Both 2, Review 3, Privacy 4,
		// Locked 5. Lines are numbered on their own, so "-" is PanelLine_01 and no PanelLine_04 is
		// made.
		MUI.DialogSetup("Spec", string.Empty, "MyDialog", "{Back", "}Next", "#Both(120)|", "-", "@Review", "@Privacy(90)|", "Locked_|");
		Run(2);
		GameObject dlg = Dialog();
		GameObject line0 = MyObject.GetChildFromAll(dlg, "PanelLine_00");
		Assert.Equal(120f, line0.GetComponent<LayoutElement>().preferredHeight);
		Assert.Equal(new[] { "Back", "Next", "Both" }, Enumerable.Range(0, 3).Select(i => Label(line0.transform.GetChild(i).gameObject)));
		Assert.NotNull(line0.transform.GetChild(0).FindChild("IconL"));
		Assert.NotNull(line0.transform.GetChild(1).FindChild("IconR"));
		Assert.NotNull(line0.transform.GetChild(2).FindChild("IconL"));
		Assert.NotNull(line0.transform.GetChild(2).FindChild("IconR"));
		GameObject line1 = MyObject.GetChildFromAll(dlg, "PanelLine_01");
		Assert.Equal(10f, line1.GetComponent<LayoutElement>().preferredHeight);
		Assert.Equal(0, line1.transform.childCount);
		GameObject line2 = MyObject.GetChildFromAll(dlg, "PanelLine_02");
		Assert.Equal(90f, line2.GetComponent<LayoutElement>().preferredHeight);
		// An "@" button has an Icon child and no Text child.
		Assert.Null(line2.transform.FindChild("Button_03").FindChild("Text"));
		Assert.NotNull(line2.transform.FindChild("Button_03").FindChild("Icon"));
		GameObject locked = MyObject.GetChildFromAll(dlg, "Button_05");
		Assert.Equal("Locked", Label(locked));
		Assert.False(locked.GetComponent<Button>().interactable);
		Assert.Null(locked.GetComponent<Image>());
		Assert.Null(MyObject.GetChildFromAll(dlg, "PanelLine_04"));
		// With an empty message string, TextMessage is left inactive.
		Assert.False(MyObject.GetChildFromAll(dlg, "TextMessage").activeSelf);
		Run(30);
		// Button_04 is "@Privacy(90)", so DialogUpdate reports its index as "4".
		Assert.True(Scene.Press("Button_04"));
		Assert.Equal("4", MUI.DialogUpdate());
	}
}
