// The host: does Unity's part for the game on the engine stand-in. It builds the scenes and prefabs
// in code (the editor's part, as plainly as it can be), runs the frames, and feeds touches, keys and
// button clicks read one command a line from standard input. Art and sound are blank placeholders.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Start builds the world and Run plays one command, so Start must be called before Run; Main is
/// only the standard-input driver, and Start, Run and Show are public so they can also be called
/// directly.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        // The data folder is the first argument, else .puzzle-game under the user's home folder;
        // it becomes Application.persistentDataPath.
        Start(args.Length > 0 ? args[0] : Path.Combine(home, ".puzzle-game"));
        string line;
        // Reading stops at end of input or once the engine has quit, for example after a quit
        // command.
        while (!Engine.hasQuit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
        // At end of input without a quit command, the run still ends through Application.Quit.
        if (!Engine.hasQuit)
        {
            Application.Quit();
        }
    }

    public static void Start(string dataPath)
    {
        Engine.Reset();
        // A 1920-pixel height with the camera's orthographic size 9.6 spans 19.2 units, so there
        // are 100 pixels to a world unit. Touch coordinates are written at that scale.
        Screen.width = 1080;
        Screen.height = 1920;
        Application.identifier = "com.example.puzzle";
        Application.persistentDataPath = dataPath;
        AddResources();
        // Scenes are registered as builders that make their objects when the scene loads; both
        // game scenes share BuildGame and differ only in the hex flag.
        SceneManager.Add("Home", BuildHome);
        SceneManager.Add("GameHex", () => BuildGame(true));
        SceneManager.Add("GameSquare", () => BuildGame(false));

        // The first scene's object, kept across scene loads.
        GlobalServices gs = Make<GlobalServices>("GlobalServices");
        gs.purchaser = gs.gameObject.AddComponent<Purchaser>();
        gs.audioSourceMusic = Make<AudioSource>("Music", gs.transform);
        gs.audioSourceSound = Make<AudioSource>("Sound", gs.transform);
        // Every public AudioClip or Sprite field of GlobalServices gets a blank placeholder named
        // after the field, so a new field of those types is filled without being listed here; the
        // merge sound array matches neither type and is set just after.
        foreach (FieldInfo field in typeof(GlobalServices).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(gs, new AudioClip(field.Name));
            if (field.FieldType == typeof(Sprite)) field.SetValue(gs, new Sprite(field.Name));
        }
        gs.listSoundMerge = new[] { new AudioClip("merge1"), new AudioClip("merge2"), new AudioClip("merge3") };
        gs.numHatsRewarded = 2;
        gs.canvasQuitPrefab = Asset(Canvas<CanvasQuit>("CanvasQuit").gameObject);
        // The received-hat dialog is a plain CanvasGame with one Text added under its main panel.
        CanvasGame received = Canvas<CanvasGame>("CanvasReceivedHat");
        Make<Text>("Text", received.panelMain.transform);
        gs.canvasReceivedHatPrefab = Asset(received.gameObject);

        // The first command is read only after Home is loaded and two frames have run.
        SceneManager.LoadScene("Home");
        Frames(2);
    }

    public static void Run(string line)
    {
        // Blank lines split into no words and fall to the empty case, which does nothing; a
        // command with too few words, or a number or name that does not parse, throws out of Run.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length == 0 ? "" : words[0])
        {
            case "":
                break;
            case "touch":
                // Touch phase names ignore case, and coordinates are screen pixels: touch began
                // 540 960 presses the screen centre, world (0, 0).
                Engine.FeedTouch(Enum.Parse<TouchPhase>(words[1], true), Number(words[2]), Number(words[3]));
                break;
            case "click":
                Click(words[1]);
                break;
            case "key":
                // Key names must match the KeyCode name's case, as in key Escape.
                Engine.FeedKeyUp(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded: wait 0.5 steps 30 frames, while
                // wait 0.005 gives 0.3, which rounds to no frames.
                Frames((int)Math.Round(Number(words[1]) * 60));
                break;
            case "pause":
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "show":
                Console.Write(Show());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }

    /// <summary>
    /// Invariant culture, so a decimal point parses the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step(Engine.FrameTime);
    }

    // As a UI button does: the public method on the active component of that type (the exact type
    // first, else one derived from it), then one frame.
    static void Click(string target)
    {
        // The target is Type.Method, as in CanvasOptions.ButtonMusic; without a dot, parts[1] is
        // missing and this throws.
        string[] parts = target.Split('.');
        var behaviours = Engine.sceneObjects.SelectMany(go => go.GetComponents<MonoBehaviour>()).ToList();
        // With no exact match, a base-type name also matches, so Board finds a BoardSquare on the
        // square board.
        MonoBehaviour found = behaviours.FirstOrDefault(b => b.GetType().Name == parts[0])
            ?? behaviours.FirstOrDefault(b => IsA(b.GetType(), parts[0]));
        // GetMethod with an empty type list finds only a public method with no parameters, so a
        // method taking arguments reads as nothing to click.
        MethodInfo method = found == null ? null : found.GetType().GetMethod(parts[1], Type.EmptyTypes);
        if (method == null)
        {
            Console.WriteLine("Nothing to click: " + target);
            return;
        }
        Engine.Run(() => method.Invoke(found, null));
        Engine.Step(Engine.FrameTime);
    }

    /// <summary>
    /// Walks up the base types until BaseType is null past object.
    /// </summary>
    static bool IsA(Type type, string name) { return type != null && (type.Name == name || IsA(type.BaseType, name)); }

    public static string Show()
    {
        var s = new StringBuilder("Scene " + SceneManager.activeScene + "\n");
        foreach (GameObject go in Engine.sceneObjects)
        {
            // Each scene object is listed once for each kind it has: Text with its text, Button on
            // or off by interactable, and the CanvasGame's concrete type.
            if (go.GetComponent<Text>()) s.Append("Text " + go.name + ": " + go.GetComponent<Text>().text + "\n");
            if (go.GetComponent<Button>()) s.Append("Button " + go.name + (go.GetComponent<Button>().interactable ? ": on\n" : ": off\n"));
            if (go.GetComponent<CanvasGame>()) s.Append("Canvas " + go.GetComponent<CanvasGame>().GetType().Name + "\n");
        }
        GameController gc = GameController.instance;
        // The board is printed only in a game scene, once matrixFill has been made.
        if (gc && gc.board.matrixFill != null)
        {
            for (int i = 0; i < gc.board.matrix.GetLength(0); i++)
            {
                s.Append("Board ");
                for (int j = 0; j < gc.board.matrix.GetLength(1); j++)
                {
                    GameObject tile = gc.board.matrixFill[i, j];
                    // Per cell: two spaces where matrix has no cell (outside the board's shape), a
                    // dot where the cell is empty, else the tile's dot number; rows follow
                    // matrix's first index.
                    s.Append(gc.board.matrix[i, j] == null ? "  " : tile ? tile.GetComponent<Tile>().dot + " " : ". ");
                }
                s.Append("\n");
            }
            // The waiting piece's dots in tile order, or none.
            s.Append("Piece " + (gc.currentBlock ? string.Join(" ", gc.currentBlock.tiles.Select(t => t.dot)) : "none") + "\n");
        }
        s.Append("Background " + Camera.main.backgroundColor + "\n");
        s.Append("Music " + (GlobalServices.instance.audioSourceMusic.isPlaying ? "playing" : "off") + "\n");
        return s.ToString();
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        // x and y are set after parenting, so they are relative to the parent.
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component, new()
    {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>
    /// Prefabs are built like scene objects and then passed to Engine.MakeAsset; the returned
    /// object is what fields and Resources hold as the prefab.
    /// </summary>
    static GameObject Asset(GameObject go)
    {
        Engine.MakeAsset(go);
        return go;
    }

    static T Canvas<T>(string name) where T : CanvasGame, new()
    {
        // Every canvas gets BgrPanel and MainPanel children, and MainPanel gets an Image; callers
        // add their texts and buttons under MainPanel.
        T canvas = Make<T>(name);
        canvas.panelBgr = Make("BgrPanel", canvas.transform);
        canvas.panelMain = Make("MainPanel", canvas.transform);
        canvas.panelMain.AddComponent<Image>();
        return canvas;
    }

    /// <summary>
    /// Each tile makes its own EffectM prefab with a halo child, and has its shape sprite on the
    /// root plus a separate Dot child renderer.
    /// </summary>
    static Tile MakeTile(string name, Transform parent = null, float x = 0)
    {
        Tile tile = Make<Tile>(name, parent, x);
        tile.spShape = tile.gameObject.AddComponent<SpriteRenderer>();
        tile.spShape.sprite = new Sprite("TileShape");
        tile.spDot = Make<SpriteRenderer>("Dot", tile.transform);
        tile.spriteShapeM = new Sprite("TileShapeM");
        GameObject effectM = Make("EffectM");
        Make("halo", effectM.transform);
        tile.prefabEffectM = Asset(effectM);
        return tile;
    }

    // A piece: tiles `step` apart along x from its root, and a box collider on the root over them.
    static T Piece<T>(string name, float step, float tileSize, params string[] tileNames) where T : Block, new()
    {
        T block = Make<T>(name);
        // Tile i sits at x = i * step under the root, so a two-tile piece has tiles at 0 and step.
        block.tiles = tileNames.Select((tileName, i) => MakeTile(tileName, block.transform, i * step)).ToArray();
        BoxCollider box = block.gameObject.AddComponent<BoxCollider>();
        // The box spans from the first tile's left edge to the last tile's right edge: for BlockS,
        // step 1 and size 1 give centre x 0.5 and width 2, covering -0.5 to 1.5; a one-tile piece
        // gets centre 0 and width 1.
        box.center = new Vector3((tileNames.Length - 1) * step / 2, 0);
        box.size = new Vector3((tileNames.Length - 1) * step + tileSize, tileSize, tileSize);
        Asset(block.gameObject);
        return block;
    }

    static void AddResources()
    {
        // Dot sprites are registered by number, 1 to 7.
        for (int i = 1; i <= 7; i++)
        {
            Resources.Add("Sprites/Dots/" + i, new Sprite("Dot" + i));
        }
        Resources.Add("Prefabs/Game Objects/TileHex", MakeTile("TileHex").gameObject);
        Tile square = MakeTile("TileSquare");
        // Only the square tile gets a RectTransform, with a 1 x 1 rect.
        square.gameObject.AddComponent<RectTransform>().rect = new Rect { width = 1, height = 1 };
        Resources.Add("Prefabs/Game Objects/TileSquare", square.gameObject);

        CanvasGameOver gameOver = Canvas<CanvasGameOver>("CanvasGameOver");
        gameOver.textScore = Make<Text>("GameOverScore", gameOver.panelMain.transform);
        gameOver.textBestScore = Make<Text>("GameOverBestScore", gameOver.panelMain.transform);
        gameOver.audioSourceScoreRun = gameOver.gameObject.AddComponent<AudioSource>();
        Resources.Add("Prefabs/Canvas/CanvasGameOver", gameOver.gameObject);
        Resources.Add("Prefabs/Canvas/CanvasPause", Canvas<CanvasPause>("CanvasPause").gameObject);
        Resources.Add("Prefabs/Canvas/CanvasMagicHat", Canvas<CanvasMagicHat>("CanvasMagicHat").gameObject);
        CanvasOptions options = Canvas<CanvasOptions>("CanvasOptions");
        options.imageMusic = Make<Image>("ButtonMusic", options.panelMain.transform);
        options.imageSound = Make<Image>("ButtonSound", options.panelMain.transform);
        options.imageDayNight = Make<Image>("ButtonDayNight", options.panelMain.transform);
        Resources.Add("Prefabs/Canvas/CanvasOptions", options.gameObject);
    }

    // Orthographic, size 9.6, at (0, 0, -10): 100 pixels a unit, screen pixel (540, 960) at world (0, 0).
    static void MakeCamera()
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // The MainCamera tag is what Camera.main finds, and Show reads the background colour
        // through it.
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.orthographicSize = 9.6f;
    }

    static void BuildHome()
    {
        MakeCamera();
        CanvasHome home = Make<CanvasHome>("CanvasHome");
        home.textBestScore = Make<Text>("TextBestScore", home.transform);
        home.buttonWatchAds = Make<Button>("ButtonWatchAds", home.transform);
    }

    // Made in this order because Start runs in creation order: the board, the piece maker, then the
    // controller that builds the board from the saved game.
    static void BuildGame(bool isHex)
    {
        MakeCamera();
        // The square board is the BoardSquare subclass; either board sits one unit above world (0,
        // 0).
        Board board = isHex ? Make<Board>("Board", null, 0, 1) : Make<BoardSquare>("Board", null, 0, 1);
        board.canRandomTwo = !isHex;
        board.gameObject.AddComponent<AudioSource>();
        board.jointPrefab = Asset(Make<SpriteRenderer>("Joint").gameObject);
        HexEffect effect = Make<HexEffect>("HexEffect");
        effect.effectInside = Make("EffectInside", effect.transform);
        effect.effectOutside = Make("EffectOutside", effect.transform);
        board.effectPrefab = Asset(effect.gameObject);
        BlockRandomH blockRandom = isHex ? Make<BlockRandomH>("BlockRandom") : Make<BlockRandomS>("BlockRandom");

        GameController gc = Make<GameController>("GameController");
        gc.isHex = isHex;
        gc.board = board;
        gc.blockRandom = blockRandom;
        // At 100 pixels a unit, the piece container is at pixel (540, 560) and the hat at (890,
        // 560), with a 1.5-unit hat box, 150 pixels square.
        gc.blockContainer = Make("BlockContainer", null, 0, -4);
        gc.magicHat = Make("MagicHat", null, 3.5f, -4);
        gc.hatBounds = gc.magicHat.AddComponent<BoxCollider2D>();
        gc.hatBounds.size = new Vector2(1.5f, 1.5f);
        gc.magicWandContainer = Make("MagicWand", gc.magicHat.transform);
        gc.particleUseHat = Make<ParticleSystem>("ParticleUseHat", gc.magicHat.transform);
        gc.audioSourceRandom = Make<AudioSource>("AudioRandom");
        gc.textScore = Make<Text>("TextScore");
        gc.textBestScore = Make<Text>("TextBestScore");
        gc.textNumHat = Make<Text>("TextNumHat", gc.magicHat.transform);
        GameObject points = Make("CanvasPoints");
        Make<Text>("TextPoints", points.transform);
        gc.canvasPointsPrefab = Asset(points);
        MagicHatAdd hatAdd = Make<MagicHatAdd>("MagicHatAdd");
        hatAdd.background = Make("Background", hatAdd.transform);
        hatAdd.textMessage = Make<Text>("TextMessage", hatAdd.transform);
        hatAdd.textNumHat = Make<Text>("TextHatAdd", hatAdd.transform);
        Asset(hatAdd.gameObject);
        // The controller holds the MagicHatAdd component of the prefab, not its GameObject.
        gc.magicHatAddPrefab = hatAdd;
        if (isHex)
        {
            // Step is the x of the neighbour Hex(1, 0, -1) in a pointy layout of size 0.4: sqrt(3)
            // * 0.4, about 0.693, so a pair's tiles sit one hex apart, each 0.8 wide in the
            // collider.
            float step = Layout.HexToPixel(new Layout(Layout.pointy, new Vector3(0.4f, 0.4f), Vector3.zero), new Hex(1, 0, -1)).x;
            gc.blockOnePrefab = Piece<BlockOne>("BlockOne", step, 0.8f, "Tile0");
            gc.blockTwoPrefab = Piece<Block>("BlockTwo", step, 0.8f, "Tile0", "Tile1");
        }
        else
        {
            gc.blockOnePrefab = Piece<BlockSOne>("BlockSOne", 1, 1, "TileL");
            gc.blockTwoPrefab = Piece<BlockS>("BlockS", 1, 1, "TileL", "TileR");
        }
    }
}
