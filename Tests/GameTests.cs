/*
 * Plays the game by tapping grid cells, with Stage building small boards from rows of digits. It
 * checks the results: fire power pickups, blocks burned away, survivors rescued or turned to
 * corpses, and the switch to game over and back through Replay. Rescued reads the rescued count
 * from the one GUIText whose name starts with TextEscape, and Single throws if there is not
 * exactly one.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class GameTests : SceneTest {
	static string Rescued() {
		return Object.FindObjectsOfType<GUIText>().Single(t => t.name.StartsWith("TextEscape")).text;
	}

	[Fact]
	public void PlayTakesAnItemBurnsRescuesBlowsABombAndLosesThenReplays() {
		Run(60);
		// On the default board, tapping (8,4) makes fire power 2 at once, and the fire from (1,1)
		// raises it to 3 and rescues one survivor.
		TapCell(8, 4);
		Assert.Equal(2, Game.firePower);
		Run(90);
		TapCell(1, 1);
		Run(300);
		Assert.Equal(3, Game.firePower);
		Assert.Contains("Rescued 1", Rescued());
		Assert.Equal("Survivor", BlockAt(6, 3).name);
		TapCell(4, 2);
		Run(120);
		Assert.Equal("Survivor", BlockAt(6, 2).name);
		// The fire from (6,1) turns the survivor at (6,2) into a corpse and ends the game.
		TapCell(6, 1);
		Run(150);
		Assert.Equal(Game.SCENE.GAMEOVER, Game.scene);
		Assert.Equal("Corpse", BlockAt(6, 2).name);
		Assert.True(Scene.Press("Replay"));
		Run(30);
		Assert.Equal(Game.SCENE.GAMING, Game.scene);
		Assert.Equal("Survivor", BlockAt(1, 3).name);
		// Replay brings back a board of 80 blocks with a survivor at (1,3).
		Assert.Equal(80, Object.FindObjectsOfType<Block>().Length);
	}

	[Fact]
	public void SafetyFollowsTheFireRule() {
		Stage("0000", "0230", "0000");
		// Cell (3,0) is unsafe with a last argument of 3 but safe with 2, so that argument changes
		// the result.
		Assert.True(Game.IsSafety(0, 1, 3));
		Assert.False(Game.IsSafety(3, 1, 3));
		Assert.False(Game.IsSafety(3, 0, 3));
		Assert.True(Game.IsSafety(3, 0, 2));
	}

	[Fact]
	public void FireSpreadsByPowerAndStopsAtWallsAndBombsBlowTheirRowToTheWalls() {
		Stage("0000000000", "0000000000", "0000000000", "0201002000");
		// The fire from (4,2) clears (4,2), (2,2) and (4,0) but leaves (1,2), (3,0) and (7,1).
		TapCell(4, 2);
		Run(100);
		Assert.Null(BlockAt(4, 2));
		Assert.Null(BlockAt(2, 2));
		Assert.Null(BlockAt(4, 0));
		Assert.NotNull(BlockAt(1, 2));
		Assert.NotNull(BlockAt(3, 0));
		Assert.NotNull(BlockAt(7, 1));
		Run(200);
		// The tap on (3,0) clears (2,0) and (5,0) at once, before any frame runs, and leaves
		// (1,0), (0,0) and (7,0).
		TapCell(3, 0);
		Assert.Null(BlockAt(2, 0));
		Assert.Null(BlockAt(5, 0));
		Assert.NotNull(BlockAt(1, 0));
		Assert.NotNull(BlockAt(0, 0));
		Assert.NotNull(BlockAt(7, 0));
		Run(100);
		// At power 1 only the tapped cell (8,0) burns, while its neighbours (9,0) and (8,1)
		// remain.
		Game.SetFirePower(1);
		TapCell(8, 0);
		Run(70);
		Assert.Null(BlockAt(8, 0));
		Assert.NotNull(BlockAt(9, 0));
		Assert.NotNull(BlockAt(8, 1));
	}

	[Fact]
	public void SurvivorEscapesOnTheFloorStaysOnABlockAndDiesInFire() {
		Stage("0000000000", "3000000000", "0000000000", "0000000000");
		Material skin = BlockAt(0, 2).transform.FindChild("Mesh").GetComponent<Renderer>().material;
		// The survivor texture shows a quarter of its sheet in width. Over 200 frames the x offset
		// takes only the values 0, 0.25 and 0.5, so three frames of the sheet are used.
		Near(new Vector2(0.25f, 1f), skin.mainTextureScale);
		System.Collections.Generic.HashSet<float> cells = new System.Collections.Generic.HashSet<float>();
		for (int i = 0; i < 200; i++) { Run(1); cells.Add(skin.mainTextureOffset.x); }
		Assert.Equal(new[] { 0f, 0.25f, 0.5f }, cells.OrderBy(c => c));
		Game.SetFirePower(1);
		TapCell(0, 1);
		// After the fire at (0,1), the survivor is at (0,1) and none is rescued.
		Run(180);
		Assert.Equal("Survivor", BlockAt(0, 1).name);
		Assert.Contains("Rescued 0", Rescued());
		Stage("0000000000", "3000000300", "0000000000");
		Game.SetFirePower(1);
		TapCell(0, 0);
		Run(240);
		// Exactly one Escaper remains after the rescue, and the game goes on.
		Assert.Contains("Rescued 1", Rescued());
		Assert.Single(Object.FindObjectsOfType<Escaper>());
		Assert.Equal(Game.SCENE.GAMING, Game.scene);
		Game.SetFirePower(2);
		// Power 2 from (6,1) reaches the survivor at (7,1), which becomes a corpse and ends the
		// game.
		TapCell(6, 1);
		Run(120);
		Assert.Equal(Game.SCENE.GAMEOVER, Game.scene);
		Assert.Equal("Corpse", BlockAt(7, 1).name);
	}
}
