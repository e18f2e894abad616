/*
 * Turns character grids into Unity scenes by instantiating one prefab per occupied cell, laid out
 * on the XY or XZ plane around this object's position. Start copies the Inspector settings into
 * statics, so every static Build and ReadData call uses the last values copied. A grid comes from
 * a single text asset, from a multi-map file parsed by ReadData into a flat byte buffer with
 * per-map size and offset, or from a ready int array. Every path fills the shared stage array and
 * then calls Build(), which places objects and sets stageEdge and stageNext.
 */
using UnityEngine;
using System;
using System.Collections;

public class StageConstructer : MonoBehaviour {

    // 2D / 3D
    private const int PLANE_MODE_XY = 0;
    private const int PLANE_MODE_XZ = 1;

    /// <summary>
    /// A cell's chip index is its character's position here minus one: space gives -1 (empty) and
    /// '0'…'9' give 0…9. Any other character gives -2, which is also treated as empty.
    /// </summary>
    const string chipTable = " 0123456789";
    public GameObject[] ChipPrefab = new GameObject[10];
    public TextAsset stage1st;
    public TextAsset stageData;
    public float GridSizeX = 1.0f;
    public float GridSizeY = 1.0f;
    static GameObject[] chipPrefab;
    static float gridSizeX;
    static float gridSizeY;
    public int PlaneMode;             // ３Ｄ表示先指定（Ｚ固定、Ｙ固定)
    public static int planeMode;

    public static int[,] stage;
    public static Vector3 origin;
    /// <summary>
    /// Centers of the outermost cells; in XZ mode, y and height hold Z values.
    /// </summary>
    public static Rect stageEdge;
    /// <summary>
    /// stageEdge widened by half a cell on every side, which is the outer border of the grid.
    /// </summary>
    public static Rect stageNext;
    public static MapStatus[] mapStatus;
    /// <summary>
    /// Every map in one row-major buffer; empty cells are stored as byte 255 (-1) or 254 (-2).
    /// </summary>
    private static byte[] mapData;
    /// <summary>
    /// Size in cells of one map and the index of its first cell in mapData.
    /// </summary>
    public struct MapStatus               // マップ1つ分の情報
    {
        public ushort sizeX;          // マップ1個分の横のチップ数
        public ushort sizeY;
        public uint   Offset;
    }

    static string[] chipName = new string[10];
    // Use this for initialization
    void Start()
    {
        // The statics are shared by all instances, so the last StageConstructer to run Start sets
        // the prefabs, grid size and plane for every later Build.
        chipPrefab = this.ChipPrefab;
        planeMode = this.PlaneMode;
        gridSizeX = this.GridSizeX;
        gridSizeY = this.GridSizeY;
        for (int i = 0; i < chipPrefab.Length; i++)
        {
            if (chipPrefab[i] == null) continue;
            chipName[i] = chipPrefab[i].name;
        }
        origin = this.gameObject.transform.position;
        // ReadData runs before the first Build, so a Build(int) called from another Start can only
        // rely on mapStatus once this has run.
        if (stageData != null) ReadData(this.stageData);
        if ( stage1st != null ) Build(stage1st);
    }

    /// <summary>
    /// Replaces a prefab slot at run time; Start must have run first so that chipPrefab exists.
    /// </summary>
    public static void SetChip(int idx, String res, String nam)
    {
        chipPrefab[idx] = Resources.Load(res) as GameObject;
        chipName[idx] = nam;
    }
    public static void Build(TextAsset stageData)
    {
        int chips = 0;
        int sizeX = 0;
        int sizeY = 0;
        // The row count includes an empty last element when the text ends with a newline, which
        // adds a row of empty cells.
        string[] lines = stageData.text.Split('\n');
        for (int i = 0; i < lines.Length; i++) lines[i] = lines[i].Replace("\r", string.Empty); // Win改行をUnix改行に変換したとき用
        for (int i = 0; i < lines.Length; i++)
        {
            sizeX = Math.Max(lines[i].Length, sizeX);
        }
        sizeY = lines.Length;
        stage = new int[sizeX, sizeY];
        for (int i = 0; i < lines.Length; i++)
        {
            for (int j = 0; j < sizeX; j++)
            {
                // Rows are padded to the longest line with -1. Row i is text line i, so in XY mode
                // the first line is placed lowest.
                stage[j, i] = j < lines[i].Length ? chipTable.IndexOf(lines[i].Substring(j, 1)) - 1 : -1;   // 短い行の残りは空き
                if (0 <= stage[j, i]) chips++;
            }
        }
        Build();
    }
    public static void Build(int[,] stageData)
    {
        stage = stageData;
        Build();
    }

    public static void Build(int stageNumber)
    {
        int sizeX = mapStatus[stageNumber].sizeX;
        int sizeY = mapStatus[stageNumber].sizeY;
        stage = new int[sizeX, sizeY];
        for (int j = 0; j < sizeX; j++)
        {
            for (int i = 0; i < sizeY; i++)
            {
                // The sbyte cast turns the stored 255 back into -1. Example: a 3-wide map at
                // offset 10 reads cell (2,1) from mapData[10 + 1*3 + 2] = mapData[15].
                stage[j, i] = (sbyte)mapData[mapStatus[stageNumber].Offset + i * sizeX + j];
            }
        }
        Build();
    }

    /// <summary>
    /// Places prefabs for stage using chip indices as prefab slots; a negative cell is skipped, and
    /// an index without a prefab makes Instantiate fail.
    /// </summary>
    public static void Build()
    {
        int sizeX = stage.GetLength(0);
        int sizeY = stage.GetLength(1);
        GameObject block = null;
        if (planeMode == PLANE_MODE_XY)
        {
            for (int j = 0; j < sizeX; j++)
            {
                for (int i = 0; i < sizeY; i++ )
                {
                    if (stage[j, i] < 0) continue;
                    block = Instantiate(chipPrefab[stage[j, i]], new Vector3(0, 0), Quaternion.identity) as GameObject;
                    block.name = chipName[stage[j, i]];
                    // X is centered on origin. Example: sizeX 4 and grid 1 put columns at origin.x
                    // -1.5, -0.5, 0.5 and 1.5. Y starts half a cell above origin and grows with
                    // the row.
                    block.transform.position =
                        new Vector3(origin.x + ((-sizeX / 2.0f) + j) * gridSizeX + gridSizeX / 2.0f,
                              origin.y + i * gridSizeY + gridSizeY / 2.0f, origin.z);
                }
            }
            stageEdge.xMin = origin.x + (-sizeX / 2.0f) * gridSizeX + gridSizeX / 2.0f;
            stageEdge.xMax = origin.x + ((-sizeX / 2.0f) + sizeX - 1) * gridSizeX + gridSizeX / 2.0f;
            stageEdge.yMin = origin.y + 0 * gridSizeY + gridSizeY / 2.0f;
            stageEdge.yMax = origin.y + (sizeY - 1) * gridSizeY + gridSizeY / 2.0f;
        }
        if (planeMode == PLANE_MODE_XZ)
        {
            for (int j = 0; j < sizeX; j++)
            {
                for (int i = 0; i < sizeY; i++)
                {
                    if (stage[j, i] < 0) continue;
                    block = Instantiate(chipPrefab[stage[j, i]], new Vector3(0, 0), Quaternion.identity) as GameObject;
                    block.name = chipName[stage[j, i]];
                    // In XZ mode both axes are centered, and rows run along Z at origin's height.
                    block.transform.position =
                        new Vector3(origin.x + ((-sizeX / 2.0f) + j) * gridSizeX + gridSizeX / 2.0f,
                              origin.y, origin.z + ((-sizeY / 2.0f) + i) * gridSizeY + gridSizeY / 2.0f);
                }
            }
            stageEdge.xMin = origin.x + (-sizeX / 2.0f) * gridSizeX + gridSizeX / 2.0f;
            stageEdge.xMax = origin.x + ((-sizeX / 2.0f) + sizeX - 1) * gridSizeX + gridSizeX / 2.0f;
            stageEdge.yMin = origin.z + (-sizeY / 2.0f) * gridSizeY + gridSizeY / 2.0f;
            stageEdge.yMax = origin.z + ((-sizeY / 2.0f) + sizeY - 1) * gridSizeY + gridSizeY / 2.0f;
        }

        // Computed whatever planeMode is; with an unrecognised mode, nothing is placed and
        // stageEdge keeps its previous values.
        stageNext.xMin = stageEdge.xMin - gridSizeX / 2.0f;
        stageNext.xMax = stageEdge.xMax + gridSizeX / 2.0f;
        stageNext.yMin = stageEdge.yMin - gridSizeY / 2.0f;
        stageNext.yMax = stageEdge.yMax + gridSizeY / 2.0f;
    }

    public static void ReadData(string resName)
    {
        TextAsset mapData = Resources.Load(resName) as TextAsset;
        ReadData(mapData);
    }
    /// <summary>
    /// Parses maps that start with a ".Map" line and stop at ".End". Rows are padded to the map's
    /// longest line, and StartOffset counts cells. Example: a 3x2 map then a 4x1 map get offsets 0
    /// and 6. Without ".End", the last map is never added.
    /// </summary>
    public static void ReadData(TextAsset stageData)
    {
        ArrayList MapArray = new ArrayList();
        ArrayList SquareArray = new ArrayList();
        uint StartOffset = 0;
        MapStatus mp = new MapStatus();
        string[] lines = stageData.text.Replace("\r", string.Empty).Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].StartsWith(".Map"))
            {
                // A map is added only when the next ".Map" arrives and only if it has cells, so
                // the first ".Map" adds nothing.
                if (mp.sizeX != 0 && mp.sizeY != 0) MapArray.Add(mp);
                mp.Offset = StartOffset;
                mp.sizeX = 0;
                mp.sizeY = 0;
                continue;
            }

            if (lines[i].StartsWith(".End"))
            {
                MapArray.Add(mp);
                break;
            }

            // Blank lines are skipped and do not add rows.
            if (lines[i] == string.Empty) continue;
            if (mp.sizeY == 0)   // マップの幅は次の .Map / .End までの最長の行、短い行の残りは空き
            {
                // On a map's first row, the width is the longest line before the next line
                // starting with '.'.
                for (int k = i; k < lines.Length && !lines[k].StartsWith("."); k++) mp.sizeX = Math.Max(mp.sizeX, (ushort)lines[k].Length);
            }
            for (int j = 0; j < mp.sizeX; j++)
            {
                SquareArray.Add((byte)(j < lines[i].Length ? chipTable.IndexOf(lines[i].Substring(j, 1)) - 1 : -1));
                StartOffset++;
            }
            mp.sizeY++;
        }
        mapStatus = (MapStatus[])MapArray.ToArray(typeof(MapStatus));
        mapData = (byte[])SquareArray.ToArray(typeof(byte));
    }

    /// <summary>
    /// Decodes a map the same way as Build(int) but returns a new array and leaves stage and the
    /// scene untouched.
    /// </summary>
    public static int[,] GetStage(int stageNumber)
    {
        int sizeX = mapStatus[stageNumber].sizeX;
        int sizeY = mapStatus[stageNumber].sizeY;
        int[,] stage = new int[sizeX, sizeY];
        for (int j = 0; j < sizeX; j++)
        {
            for (int i = 0; i < sizeY; i++)
            {
                stage[j, i] = (sbyte)mapData[mapStatus[stageNumber].Offset + i * sizeX + j];
            }
        }
        return stage;
    }


}
