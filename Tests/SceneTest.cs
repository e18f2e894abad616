using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a new scene built by the Player's scene code, with empty preferences and English text.
public abstract class SceneTest {
	protected SceneTest() {
		// All runs share one temporary prefs folder; DeleteAll empties the prefs held in memory,
		// so each test starts with none.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "blockrescue-tests");
		PlayerPrefs.DeleteAll();
		Application.platform = RuntimePlatform.LinuxPlayer;
		Screen.width = 640;
		Screen.height = 960;
		// A fixed seed makes anything random in the scene repeat from run to run.
		UnityEngine.Random.InitState(7);
		Application.systemLanguage = SystemLanguage.English;
		// No language loaded yet, as in a new program: the scene's canvases load it from the preference or the system.
		typeof(Localize).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		// Built last, so the scene wakes with the screen, platform, seed and language set above.
		Scene.Build();
	}

	protected static void Run(int frames) {
		Engine.Frames(frames);
		// Any error logged during these frames fails the calling test.
		Assert.Null(Engine.lastError);
	}

	protected static void Near(Vector3 expected, Vector3 actual) {
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}

	protected static string Output(Action act) {
		StringWriter w = new StringWriter();
		TextWriter old = Console.Out;
		Console.SetOut(w);
		try { act(); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	// The shown block in a grid cell (column from the left, row from the floor).
	protected static Block BlockAt(int x, int y) {
		// World x runs from -5 to 5 over columns 0 to 9, so a block centred at x -0.5 is in column
		// 4. A block whose mesh is hidden counts as absent.
		return Object.FindObjectsOfType<Block>().FirstOrDefault(b => (int)Mathf.Floor(b.transform.position.x + 5f) == x
			&& (int)Mathf.Floor(b.transform.position.y) == y && b.transform.FindChild("Mesh").GetComponent<Renderer>().enabled);
	}

	protected static void TapCell(int x, int y) {
		// Taps the cell's centre: column 4, row 0 is (-0.5, 0.5).
		Scene.Tap(x - 4.5f, y + 0.5f);
	}

	// A stage of its own: rows given from the top, digits are block types.
	protected static void Stage(params string[] rows) {
		foreach (Block b in Object.FindObjectsOfType<Block>()) Object.Destroy(b.gameObject);
		// One frame lets the destroyed blocks go before the new stage is built.
		Run(1);
		int[,] map = new int[rows[0].Length, rows.Length];
		for (int y = 0; y < rows.Length; y++)
			for (int x = 0; x < rows[0].Length; x++) map[x, y] = " 0123456789".IndexOf(rows[rows.Length - 1 - y][x]) - 1;
		StageConstructer.Build(map);
		Game.stage = StageConstructer.stage;
		Run(2);
	}

	protected static GameObject Dialog() {
		return GameObject.Find("Dialog_" + MUI.dialogKey);
	}
}

// Tests of the shared scripts' own calls: the game's loop is off (it takes no dialog result, counts no touch lock down).
public abstract class LibraryTest : SceneTest {
	protected LibraryTest() {
		Object.FindObjectsOfType<Game>()[0].enabled = false;
		Game.touchLock = 0f;
	}

	protected static string Label(GameObject button) {
		Transform t = button.transform.FindChild("Text");
		return t == null ? null : t.GetComponent<UnityEngine.UI.Text>().text;
	}
}
