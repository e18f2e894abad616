/*
 * Checks how stage text, maps from the stage file and plain arrays become shown blocks and stage
 * rectangles, and how one file is split into maps. The first text line is row 0, the floor: in
 * "20\n 3" columns 4 and 5 get Wall and Soil, and the 3 above column 5 gets a Survivor.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StageTests : SceneTest {
	[Fact]
	public void StageIsBuiltFromTextAndFromTheMapsOfTheStageFile() {
		foreach (Block b in Object.FindObjectsOfType<Block>()) Object.Destroy(b.gameObject);
		Run(1);
		StageConstructer.Build(new TextAsset("20\n 3"));
		Run(1);
		Assert.Equal("Wall", BlockAt(4, 0).name);
		Assert.Equal("Soil", BlockAt(5, 0).name);
		Assert.Equal("Survivor", BlockAt(5, 1).name);
		Assert.Null(BlockAt(4, 1));
		Assert.Equal(new Rect(-0.5f, 0.5f, 1f, 1f), StageConstructer.stageEdge);
		Assert.Equal(new Rect(-1f, 0f, 2f, 2f), StageConstructer.stageNext);
		foreach (Block b in Object.FindObjectsOfType<Block>()) Object.Destroy(b.gameObject);
		Run(1);
		// With a trailing line break and a one-character second line, nothing shows at column 5 of
		// row 1 or anywhere on row 2.
		StageConstructer.Build(new TextAsset("20\n3\n"));
		Run(1);
		Assert.Null(BlockAt(5, 1));
		Assert.Null(BlockAt(4, 2));

		Assert.Equal(Block.TYPE_BOMB, StageConstructer.GetStage(0)[4, 2]);
		Assert.Equal(Block.TYPE_WALL, StageConstructer.GetStage(1)[0, 2]);
		// SetChip swaps the prefab and name used for a block type, so stage 1's wall at (0, 2) is
		// built as Dummy.
		StageConstructer.SetChip(Block.TYPE_WALL, "PreFab/Block/Dummy", "Dummy");
		StageConstructer.Build(1);
		Run(1);
		Assert.Equal("Dummy", BlockAt(0, 2).name);
		Assert.Equal("Bomb", BlockAt(3, 2).name);
		Assert.Equal("ItemDown2", BlockAt(4, 5).name);

		// With planeMode 1, a 2 by 4 map's edge is centred on 0 in y as well as in x, running from
		// -1.5 to 1.5.
		StageConstructer.planeMode = 1;
		StageConstructer.Build(new int[2, 4]);
		Assert.Equal(new Rect(-0.5f, -1.5f, 1f, 3f), StageConstructer.stageEdge);
		Assert.Equal(new Rect(-1f, -2f, 2f, 4f), StageConstructer.stageNext);
	}

	[Fact]
	public void MapsOfDifferentSizesAreReadFromOneFile() {
		// Nothing after .End is read, so two maps are found, each with its own size; a space cell
		// reads as -1.
		StageConstructer.ReadData(new TextAsset(".Map\n12\n3 \n\n.Map\n5\n.End\n.Map\n9\n"));
		Assert.Equal(2, StageConstructer.mapStatus.Length);
		Assert.Equal(2, (int)StageConstructer.mapStatus[0].sizeX);
		Assert.Equal(2, (int)StageConstructer.mapStatus[0].sizeY);
		Assert.Equal(4u, StageConstructer.mapStatus[1].Offset);
		Assert.Equal(new int[,] { { 1, 3 }, { 2, -1 } }, StageConstructer.GetStage(0));
		Assert.Equal(new int[,] { { 5 } }, StageConstructer.GetStage(1));
		// Windows line breaks are read the same way, with the first line as row 0.
		StageConstructer.ReadData(new TextAsset(".Map\r\n3\r\n12\r\n\r\n.End\r\n"));
		Assert.Equal(new int[,] { { 3, 1 }, { -1, 2 } }, StageConstructer.GetStage(0));
	}
}
