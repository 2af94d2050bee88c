using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the host does: a fresh engine, its own save folder and fresh shared game state,
/// then the host's commands, reading what the player would see.
/// </summary>
public abstract class Play : IDisposable
{
    readonly string saves = Path.Combine(Path.GetTempPath(), "puzzle-tests", Guid.NewGuid().ToString("N"));
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Console.SetOut(output);
        Engine.Reset();
        Application.persistentDataPath = saves;
        UnityEngine.Random.InitState(7);
        ResetGameState();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        if (Directory.Exists(saves)) Directory.Delete(saves, true);
        Assert.Equal(0, Engine.errors);
    }

    static void ResetGameState()
    {
        typeof(GameData).GetField("sharedGameData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(ProgressData).GetField("sharedProgressData", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(NotificationCenter).GetField("defaultCenter", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        CanvasQuit.didShow = false;
    }

    protected void Start() { Host.Start(saves); }

    // A new run of the app on the same save folder.
    protected void Restart()
    {
        ResetGameState();
        Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Run(command);
    }

    protected static string Show() { return Host.Show(); }

    protected static GameController Game { get { return GameController.instance; } }

    protected static GameData Data { get { return GameData.GetSharedGameData(); } }

    // Saves a game of one mode as the game keeps it, then opens that mode, which restores it. Cells
    // are (q, r, dot) on hex and (row, column, dot) on square.
    protected void Open(bool hex, int score, int maxDot, int[] piece, params int[] cells)
    {
        int n = hex ? 7 : 5, offset = hex ? 3 : 0;
        var progress = new GameProgress { pointsScored = score, maxDot = maxDot, matrix = new TileData[n, n] };
        progress.block = new BlockData { randAngle = 1, tileDots = piece };
        for (int i = 0; i < cells.Length; i += 3)
        {
            progress.matrix[cells[i] + offset, cells[i + 1] + offset] = new TileData { dot = cells[i + 2] };
        }
        if (hex) ProgressData.GetSharedProgressData().progressHex = progress;
        else ProgressData.GetSharedProgressData().progress1010 = progress;
        ProgressData.SaveGame();
        Run(hex ? "click CanvasHome.ButtonPlayHex" : "click CanvasHome.ButtonPlay1010", "wait 0.5");
    }

    // The dot on a cell, 0 when empty: (q, r) on hex, (row, column) on square.
    protected static int Dot(int a, int b)
    {
        int offset = Game.isHex ? 3 : 0;
        GameObject tile = Game.board.matrixFill[a + offset, b + offset];
        return tile ? tile.GetComponent<Tile>().dot : 0;
    }

    protected static int Filled() { return Game.board.matrixFill.Cast<GameObject>().Count(tile => tile); }

    protected static int[] Piece() { return Game.currentBlock.tiles.Select(tile => tile.dot).ToArray(); }

    // Drags the waiting piece from its container so that its root tile lands on the cell; the
    // piece rides deltaVector above the finger: 1 unit on hex, 1.2 on square.
    protected static void DropHex(int q, int r)
    {
        Vector3 p = Layout.HexToPixel(new Layout(Layout.pointy, new Vector3(0.4f, 0.4f), Vector3.zero), new Hex(q, r, -q - r));
        Drag(p.x, p.y);
    }

    protected static void DropSquare(int row, int column) { Drag(column - 2, 3 - row - 1.2f); }

    // From the piece (world (0, -4), screen (540, 560)) to world (x, y); the screen has 100 pixels
    // a unit with world (0, 0) at pixel (540, 960).
    protected static void Drag(float x, float y)
    {
        string to = string.Format(CultureInfo.InvariantCulture, " {0} {1}", 540 + 100 * x, 960 + 100 * y);
        Run("touch began 540 560", "touch moved" + to, "touch ended" + to, "wait 1.5");
    }
}
