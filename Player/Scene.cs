// The host's part of the game: the scene and the prefabs that the Unity editor would hold, built as plain objects
// with just the components and children the scripts look up, wired as the editor would; and the player's input.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game scripts find these objects with GameObject.Find and load the prefabs with
/// Resources.Load, so the names given to Obj and the paths given to RegisterAsset must match the
/// strings used in src, such as "QuitButton" and "PreFab/Cursor".
/// </summary>
public static class Scene {
	/// <summary>
	/// One letter per block type, in Game.blockName order: Soil gives S, Survivor gives H and
	/// Corpse gives X. Show indexes this array with a block name's position in Game.blockName, so
	/// both arrays must keep the same order and length.
	/// </summary>
	static readonly string[] LETTER = { "S", "B", "W", "H", "2", "1", "X", "D" };
	/// <summary>
	/// Index i is cast to MyButton.TYPE, so this order must follow that enum. Pulldown must come
	/// before Language and InitSave, because those two are parented under the pulldown button, and
	/// the variable holding it stays null until the loop reaches Pulldown.
	/// </summary>
	static readonly string[] MENU_BUTTON = { "LeaderBoard", "Achievements", "GooglePlus", "MyAdBanner", "MuteSound", "MuteMusic", "Help", "Share", "ShareUnder", "ShareSNS", "Review", "Video", "MuteNotification", "Pulldown", "Language", "InitSave" };

	// A new scene as Unity loads it: objects built inactive with their fields set, then woken in order.
	public static void Build() {
		Engine.Reset();
		MUI.IsDialog = false;
		// Prefabs are registered before System is activated because Game.Awake loads several of
		// them with Resources.Load as soon as it wakes.
		RegisterPrefabs();

		// Game.Start looks up QuitButton, GalbenorButton and Menu by name, so those objects,
		// created below, must exist by the Engine.Frame at the end of Build.
		Activate(Obj("System", null, typeof(GUIText), typeof(MUI), typeof(Music), typeof(Sound), typeof(MIO), typeof(Dbg), typeof(MyTouch), typeof(StageConstructer), typeof(Game)));

		GameObject cam = Obj("Main Camera", null, typeof(Camera));
		cam.transform.position = new Vector3(0f, 6f, -10f);
		// At height 6, an orthographic size of 8 shows world y from -2 to 14. That covers the
		// twelve rows, y 0 to 11, that Show draws.
		cam.GetComponent<Camera>().orthographicSize = 8f;
		Activate(cam);

		GameObject floor = Obj("Floor", null, typeof(BoxCollider));
		// Scaled 20 by 1 and centred at y -0.5, the floor's top face lies at y 0 from x -10 to 10.
		// The bottom blocks rest on it, and Generate's downward raycast hits it in an empty
		// column.
		floor.transform.position = new Vector3(0f, -0.5f, 0f);
		floor.transform.localScale = new Vector3(20f, 1f, 2f);
		Activate(floor);
		Activate(Obj("EventSystem", null, typeof(EventSystem)));
		Corner("QuitButton", new Vector3(0.05f, 0.95f, 0f), TextAnchor.UpperLeft);
		Corner("GalbenorButton", new Vector3(0.95f, 0.95f, 0f), TextAnchor.UpperRight);

		GameObject menu = Canvas("Menu");
		GameObject panel = Obj("Panel", menu.transform, typeof(RectTransform), typeof(CanvasGroup));
		GameObject pulldown = null;
		for (int i = 0; i < MENU_BUTTON.Length; i++) {
			MyButton.TYPE type = (MyButton.TYPE)i;
			GameObject obj = Obj(MENU_BUTTON[i], type == MyButton.TYPE.LANGUAGE || type == MyButton.TYPE.INIT_SAVE ? pulldown.transform : panel.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(MyButton));
			MyButton scr = obj.GetComponent<MyButton>();
			scr.type = type;
			scr.toggle = type == MyButton.TYPE.GOOGLE_PLUS || type == MyButton.TYPE.MUTE_SOUND || type == MyButton.TYPE.MUTE_MUSIC
				|| type == MyButton.TYPE.VIDEO || type == MyButton.TYPE.MUTE_NOTIFICATION || type == MyButton.TYPE.PULLDOWN;
			// As a listener set in the editor would, a click calls the MyButton method named
			// OnCLick with the object's own name as its string argument. The method name has to
			// match that spelling exactly.
			obj.GetComponent<Button>().onClick.AddPersistentListener(scr, "OnCLick", obj.name);
			if (type == MyButton.TYPE.PULLDOWN) pulldown = obj;
		}
		Activate(menu);
		// One frame runs before Build returns, so Show and Press see the scene after its first
		// update.
		Engine.Frame();
	}

	static void RegisterPrefabs() {
		Engine.RegisterAsset("Menu/MyDialog", () => {
			GameObject root = Canvas("MyDialog");
			root.GetComponent<MyCanvas>().dialogMode = true;
			GameObject panel = Obj("Panel", root.transform, typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
			Obj("TextMessage", panel.transform, typeof(RectTransform), typeof(Text));
			Obj("MainImage", panel.transform, typeof(RectTransform), typeof(RawImage), typeof(LayoutElement)).GetComponent<RawImage>().texture = new Texture2D(4, 4);
			for (int i = 0; i < 5; i++) {
				GameObject line = Obj("PanelLine_0" + i, panel.transform, typeof(RectTransform), typeof(LayoutElement));
				GameObject btn = Obj("Button", line.transform, typeof(RectTransform), typeof(Button), typeof(Image));
				Obj("Text", btn.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>().text = "Button";
			}
			return root;
		});
		Engine.RegisterAsset("Menu/DefaultDialogVideo", () => {
			GameObject root = Canvas("DefaultDialogVideo");
			MyCanvas scr = root.GetComponent<MyCanvas>();
			GameObject panel = Obj("Panel", root.transform, typeof(RectTransform), typeof(CanvasGroup));
			Obj("TextMessage", panel.transform, typeof(RectTransform), typeof(Text));
			Obj("Toggle_VideoRecord", panel.transform, typeof(RectTransform), typeof(Toggle)).GetComponent<Toggle>().onValueChanged.AddPersistentListener(scr, "OnCLick", "EveryplayRec");
			Obj("Button_VideoFront", panel.transform, typeof(RectTransform));
			GameObject front = Obj("Toggle_VideoFront", panel.transform, typeof(RectTransform), typeof(Button), typeof(MyButtonCycle));
			front.GetComponent<Button>().onClick.AddPersistentListener(scr, "OnCLick", "EveryplayFaceCamera");
			front.GetComponent<MyButtonCycle>().itemText = new string[] { "FaceCamOff", "FaceCamOn", "FaceCamPreview", "FaceCamAudio" };
			front.GetComponent<MyButtonCycle>().itemTexture = Enumerable.Range(0, 4).Select(i => (Texture)new Texture2D(4, 4)).ToArray();
			Obj("RawImage", front.transform, typeof(RectTransform), typeof(RawImage));
			Obj("Text", front.transform, typeof(RectTransform), typeof(Text));
			Obj("EveryplayVideo", panel.transform, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(scr, "OnCLick", "EveryplayVideo");
			Obj("EveryplayBack", panel.transform, typeof(RectTransform), typeof(Button)).GetComponent<Button>().onClick.AddPersistentListener(scr, "OnCLick", "EveryplayBack");
			return root;
		});
		// Toast has no MyCanvas, so Show never lists it among dialogs, only by its MyToast
		// message. MyToast finds its Panel and Text children by name, so those names are required.
		Engine.RegisterAsset("Menu/Toast", () => {
			GameObject root = Obj("Toast", null, typeof(RectTransform), typeof(UnityEngine.UI.Canvas), typeof(MyToast));
			GameObject panel = Obj("Panel", root.transform, typeof(RectTransform), typeof(CanvasGroup), typeof(Image));
			Obj("Text", panel.transform, typeof(RectTransform), typeof(Text));
			return root;
		});
		// Each foreach pass has its own icon variable, so every factory names its object after its
		// own icon and not the last one.
		foreach (string icon in new string[] { "Icon", "IconL", "IconR" }) {
			Engine.RegisterAsset("Menu/ButtonIcon/" + icon, () => Obj(icon, null, typeof(RectTransform), typeof(RawImage)));
		}
		Engine.RegisterAsset("PreFab/Text/TextTelop", () => Obj("TextTelop", null, typeof(GUIText)));
		Engine.RegisterAsset("PreFab/Telop/TelopBack", () => Obj("TelopBack", null, typeof(GUITexture)));
		Engine.RegisterAsset("Text/TextEscape", () => Obj("TextEscape", null, typeof(GUIText)));

		foreach (string plane in new string[] { "XY", "XZ" }) {
			Engine.RegisterAsset("PreFab/Signboard/Signboard_" + plane, () => {
				GameObject root = Obj("Signboard_" + plane, null, typeof(Renderer), typeof(Signboard));
				root.GetComponent<Renderer>().sharedMaterial = new Material();
				if (plane == "XZ") root.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
				Obj("Tail", root.transform, typeof(Renderer)).GetComponent<Renderer>().sharedMaterial = new Material();
				return root;
			});
		}
		foreach (string mat in new string[] { "PreFab/Signboard/DispCapture", "Balloon/Tap", "Balloon(Eng)/Tap" }) {
			Engine.RegisterAsset(mat, () => new Material());
		}

		// Each particle object is named after the last segment of its path, so Particle/Crash
		// builds Crash and PreFab/Cursor builds Cursor. Only IgniteFire loops.
		Particle("Particle/Crash", false);
		Particle("Particle/ItemAppear", false);
		Particle("Particle/TapSoil", false);
		Particle("Particle/IgniteFire", true);
		Particle("Particle/TapEffectItemDown2", false);
		Particle("Particle/TapEffectItemDown1", false);
		Particle("PreFab/Cursor", false);
		Engine.RegisterAsset("PreFab/Escaper", () => {
			GameObject root = Obj("Escaper", null, typeof(Renderer), typeof(MySprite), typeof(Escaper));
			root.GetComponent<Renderer>().sharedMaterial = new Material();
			return root;
		});
		// Crash is loaded once, after its registration above, and every block prefab receives that
		// same object as particleCrash.
		GameObject crash = Resources.Load("Particle/Crash") as GameObject;
		for (int i = 0; i < Game.blockName.Length; i++) {
			string name = Game.blockName[i];
			// Soil and Wall sit in a folder with a stage suffix. Only the stage-0 path is
			// registered here, which is what Game.BlockPath gives while nowStage is 0, for example
			// PreFab/Block/Soil/Soil_00.
			bool folder = i == Block.TYPE_SOIL || i == Block.TYPE_WALL;
			Engine.RegisterAsset("PreFab/Block/" + name + (folder ? "/" + name + "_00" : string.Empty), () => {
				GameObject root = Obj(name, null, typeof(Rigidbody), typeof(BoxCollider), typeof(Block));
				root.GetComponent<Block>().particleCrash = crash;
				GameObject mesh = Obj("Mesh", root.transform, typeof(Renderer));
				mesh.GetComponent<Renderer>().sharedMaterial = new Material();
				// MySprite is added to Mesh after its Renderer because MySprite.Awake reads that
				// renderer's material.
				if (name == "Survivor") mesh.AddComponent<MySprite>();
				if (name == "Bomb") Obj("BombShine", root.transform, typeof(Renderer));
				return root;
			});
		}
	}

	// An object with its components; a scene root stays inactive (no Awake) until Activate.
	public static GameObject Obj(string name, Transform parent, params Type[] types) {
		// RectTransform is passed to the constructor, so the object has it as its transform from
		// creation. Every other type is added afterwards in the order given, which matters when a
		// later component's Awake reads an earlier one.
		GameObject go = new GameObject(name, types.Where(t => t == typeof(RectTransform)).ToArray());
		if (parent == null) go.SetActive(Engine.building);
		else go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		foreach (Type t in types.Where(t => t != typeof(RectTransform))) go.AddComponent(t);
		return go;
	}
	public static void Activate(GameObject go) { go.SetActive(true); }

	static GameObject Canvas(string name) {
		GameObject root = Obj(name, null, typeof(RectTransform), typeof(UnityEngine.UI.Canvas), typeof(CanvasScaler), typeof(MyCanvas));
		root.GetComponent<CanvasScaler>().referenceResolution = new Vector2(640f, 960f);
		return root;
	}

	static void Corner(string name, Vector3 pos, TextAnchor anchor) {
		GameObject go = Obj(name, null, typeof(GUITexture), typeof(CornerButton));
		go.transform.position = pos;
		CornerButton scr = go.GetComponent<CornerButton>();
		scr.anchor = anchor;
		scr.texturePush = scr.textureRelease = new Texture2D(64, 64);
		Activate(go);
	}

	static void Particle(string path, bool loop) {
		Engine.RegisterAsset(path, () => {
			GameObject go = Obj(path.Substring(path.LastIndexOf('/') + 1), null, typeof(ParticleSystem), typeof(AutoDestruct));
			go.GetComponent<ParticleSystem>().loop = loop;
			return go;
		});
	}

	// A press and release at the world point (x, y), as the camera shows it.
	public static void Tap(float x, float y) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
		// The button is down for one frame and up for the next, so the scripts see the press and
		// the release on separate frames.
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}

	public static void Key(KeyCode key) {
		Input.SetKey(key, true);
		Engine.Frame();
		Input.SetKey(key, false);
		Engine.Frame();
	}

	// A click on the newest active, interactable button (or toggle) with that name or label.
	public static bool Press(string name) {
		// A Selectable matches on its object name or on the text of its Text child.
		// Non-interactable ones are skipped, and among the matches the last one found wins.
		Selectable s = Object.FindObjectsOfType<Selectable>().LastOrDefault(b => b.interactable && (b.name == name || Label(b) == name));
		if (s == null) return false;
		// A toggle is flipped, and its listeners run with the string they were registered with.
		// Any other Selectable is cast to Button, so a match of another kind throws
		// InvalidCastException.
		Toggle t = s as Toggle;
		if (t != null) {
			t.isOn = !t.isOn;
			t.onValueChanged.Invoke();
		}
		else {
			((Button)s).onClick.Invoke();
		}
		// A frame follows so that code reacting to the click in Update runs before Press returns.
		// When nothing matches, false comes back and no frame runs.
		Engine.Frame();
		return true;
	}

	static string Label(Component c) {
		Transform t = c.transform.FindChild("Text");
		return t == null ? null : t.GetComponent<Text>().text;
	}

	// The world as text: each block by its type's letter where the camera shows it, then dialogs and toasts.
	public static string Show() {
		char[,] grid = new char[10, 12];
		foreach (Block b in Object.FindObjectsOfType<Block>()) {
			Transform mesh = b.transform.FindChild("Mesh");
			// A block centred at (-4.5, 0.5) lands in column 0, row 0, and one at (4.5, 11.5) in
			// column 9, row 11.
			int x = (int)Mathf.Floor(b.transform.position.x + 5f), y = (int)Mathf.Floor(b.transform.position.y);
			// The type comes from the object's name. A block whose name isn't exactly an entry of
			// Game.blockName gives -1 and is skipped, as are blocks outside the grid or with no
			// visible Mesh.
			int type = Array.IndexOf(Game.blockName, b.name);
			if (mesh != null && mesh.GetComponent<Renderer>().enabled && 0 <= x && x < 10 && 0 <= y && y < 12 && 0 <= type) grid[x, y] = LETTER[type][0];
		}
		StringBuilder sb = new StringBuilder();
		for (int y = 11; 0 <= y; y--) {
			sb.Append('|');
			for (int x = 0; x < 10; x++) sb.Append(grid[x, y] == 0 ? '.' : grid[x, y]);
			sb.Append("|\n");
		}
		sb.Append("+----------+\n");
		sb.Append(Game.scene + "  fire power " + Game.firePower);
		foreach (GUIText t in Object.FindObjectsOfType<GUIText>().Where(t => t.name.StartsWith("TextEscape"))) sb.Append("  " + t.text);
		sb.Append('\n');
		// Only canvases whose names start with Dialog_ are listed, so the Menu canvas never
		// appears here.
		foreach (MyCanvas c in Object.FindObjectsOfType<MyCanvas>().Where(c => c.name.StartsWith("Dialog_"))) {
			GameObject mes = MyObject.GetChildFromAll(c.gameObject, "TextMessage");
			// The message shows only when a TextMessage child exists and is active. Its line
			// breaks become spaces, keeping each dialog on one line.
			sb.Append("[" + c.name + "] " + (mes != null && mes.activeSelf ? mes.GetComponent<Text>().text.Replace("\n", " ") : string.Empty) + "\n  buttons:");
			foreach (Selectable b in Object.FindObjectsOfType<Selectable>().Where(s => s.transform.root == c.transform)) sb.Append(" " + b.name + (Label(b) == null ? string.Empty : "(" + Label(b) + ")") + (b.interactable ? string.Empty : "-locked"));
			sb.Append('\n');
		}
		foreach (MyToast t in Object.FindObjectsOfType<MyToast>()) sb.Append("(toast) " + t.message + "\n");
		return sb.ToString();
	}
}
