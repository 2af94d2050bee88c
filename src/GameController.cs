/*
 * Runs one round of a block-placement puzzle on either a hex or a square board. It restores or
 * starts progress, turns single-touch drags into a placement, a rotation or a magic-hat swap,
 * tracks score and hat rewards, and persists progress. Touches flow from Update into TouchBegan,
 * TouchMoved and TouchEnd, which share the drag fields that TouchEnd clears. IncreasePoints can
 * set a pending hat reward that StartNewBlock consumes before the next block appears. Each new
 * block takes a progress snapshot, and SaveCurrentProgress writes it on leaving, pausing,
 * quitting, game over or restart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public enum GameState
    {
        Playing,
        Pause,
        GameOver,
    }

    /// <summary>
    /// Set in Start, so it refers to the most recently started controller.
    /// </summary>
    public static GameController instance;
    private GlobalServices gs;

    public GameState gameState;
    public bool isHex;

    /// <summary>
    /// Restored from saved progress on resume and reset to 2 by InitFromStart.
    /// </summary>
    public int MAX_DOT = 2;
    private GameObject canvasGameOverPrefab;
    private GameObject canvasPausePrefab;
    private GameObject canvasMagicHatPrefab;

    public Board board;

    public BoxCollider2D hatBounds;
    public GameObject magicWandContainer;

    public GameObject blockContainer;
    public ParticleSystem particleUseHat;
    public Block blockOnePrefab;
    public Block blockTwoPrefab;
    public Block currentBlock;
    public BlockRandomH blockRandom;

    public GameObject canvasPointsPrefab;

    public Text textScore;
    public Text textBestScore;
    public Text textNumHat;

    public int score;
    /// <summary>
    /// Score before the latest gain, used as the start value of the count-up animation.
    /// </summary>
    int lastScore;

    private GameObject gameObjectToDrag;
    /// <summary>
    /// Lift added above the finger while dragging: 1 unit on hex boards, 1.2 on square boards.
    /// </summary>
    private Vector3 deltaVector;

    public GameObject magicHat;

    public GameProgress currentProgress;
    GameData gameData;

    private Vector3 blockScale;
    public AudioSource audioSourceRandom;

    public MagicHatAdd magicHatAddPrefab;
    /// <summary>
    /// One hat is earned per 1000 points, and currentNumHatAdd counts the steps already rewarded;
    /// for example a score of 2350 gives 2.
    /// </summary>
    private int STEP_ADD_HAT = 1000;
    private int currentNumHatAdd = 0;

    private bool draggingMode;
    private Vector3 touchScreenPos;
    private Vector3 dragObjectOriginal;
    private Vector3 touchWorldPos;
    private Vector3 offset;
    /// <summary>
    /// Result of the last board validity check during a drag; it stays false until the block moves
    /// past the drag threshold.
    /// </summary>
    private bool canFill;
    private bool insideMagicHat;
    /// <summary>
    /// Pending reward flag set by IncreasePoints and cleared when the reward animation starts.
    /// </summary>
    private bool addMagicHat;
    private MagicHatAdd magicHatAdd;

    // Use this for initialization
    void Start () {

        instance = this;

        gs = GlobalServices.instance;
        gs.PlaySound(gs.soundButton);

        canvasGameOverPrefab = Resources.Load<GameObject>("Prefabs/Canvas/CanvasGameOver");
        canvasPausePrefab = Resources.Load<GameObject>("Prefabs/Canvas/CanvasPause");
        canvasMagicHatPrefab = Resources.Load<GameObject>("Prefabs/Canvas/CanvasMagicHat");

        // Shared tile resources are set up before InitMainComponents builds the board.
        Tile.InitShareResources();
        InitMainComponents();
        GlobalServices.instance.UpdateDayNightMode();

        // log
        string logName = isHex ? "GameHex" : "Game1010";
        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(logName, logName);

    }

    void InitMainComponents()
    {
        gameData = GameData.GetSharedGameData();

        currentProgress = GetCurrentGameProgress();
        // Hex blocks are shown at full size in the tray, while square blocks are shown at 0.7 of
        // their size.
        deltaVector = isHex ? new Vector3(0, 1f) : new Vector3(0f, 1.2f);
        blockScale = isHex ? Vector3.one : Vector3.one * 0.7f;

        if (currentProgress != null)
        {
            score = lastScore = currentProgress.pointsScored;
            // Derived from the saved score so thresholds already passed are not rewarded again; a
            // resumed score of 2350 gives 2, so the next hat comes at 3000.
            currentNumHatAdd = score / STEP_ADD_HAT;
            MAX_DOT = currentProgress.maxDot;
            board.InitBoard(currentProgress.matrix);
            RandomNewBlock(currentProgress.block);
        }
        else
        {
            // With no saved progress, a null matrix and null block data give an empty board and a
            // random block.
            board.InitBoard(null);
            RandomNewBlock(null);
        }

        UpdateTextScore();
        UpdateTextNumHat();
    }

    void InitFromStart()
    {
        gameState = GameState.Playing;
        
        MAX_DOT = 2;
        score = 0;
        lastScore = 0;
        currentNumHatAdd = 0;
        currentProgress = null;
        // Clearing progress before saving erases this mode's saved game before the board is reset.
        SaveCurrentProgress();

        board.Reset();

        // The old block is destroyed first so the container holds only the newly spawned block.
        if (currentBlock)
        {
            Destroy(currentBlock.gameObject);
        }

        RandomNewBlock(null);
        UpdateTextScore();
    }

    // Update is called once per frame
    void Update () {

        if (gameState != GameState.Playing)
        {
            return;
        }

        //check that there is more than one touch
        if (Input.touches.Length > 1)
        {
            return;
        }

        // Only a single touch reaches this loop; stationary and cancelled phases are ignored.
        foreach (Touch touch in Input.touches)
        {
            touchScreenPos = touch.position;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    TouchBegan();
                    break;
                case TouchPhase.Moved: //if touch has moved
                    TouchMoved();
                    break;
                case TouchPhase.Ended:
                    TouchEnd();
                    break;
            }
        }

    }

    /// <summary>
    /// Uses a 3D Physics raycast, so only 3D colliders can be picked. It stores the hit object, its
    /// start position and the finger offset so the block does not jump to the touch point.
    /// </summary>
    private void TouchBegan()
    {
        RaycastHit hitInformation;
        Ray ray = Camera.main.ScreenPointToRay(touchScreenPos);

        if (Physics.Raycast(ray, out hitInformation))
        {
            GameObject objectHit = hitInformation.collider.gameObject;
            gameObjectToDrag = objectHit;

            dragObjectOriginal = gameObjectToDrag.transform.position;
            touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(touchScreenPos.x, touchScreenPos.y));
            offset = touchWorldPos - dragObjectOriginal;
        }

    }

    

    /// <summary>
    /// Moves shorter than 0.1 world units leave draggingMode false, so TouchEnd treats the touch as
    /// a tap. The hat-area check below runs on every move, even under that threshold.
    /// </summary>
    private void TouchMoved()
    {
        if (gameObjectToDrag == null)
        {
            return;
        }

        touchWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(touchScreenPos.x, touchScreenPos.y));
        Vector3 currentPos = touchWorldPos - offset;

        if (Vector3.Distance(dragObjectOriginal, currentPos) > 0.1f)
        {
            draggingMode = true;

            if (!insideMagicHat)
            {
                // Inside the hat area the block keeps its shrunken scale; elsewhere it grows from
                // the tray scale to full size.
                gameObjectToDrag.transform.localScale = Vector3.one;
            }

            gameObjectToDrag.transform.position = new Vector3(currentPos.x, currentPos.y) + deltaVector;
            canFill = board.CheckBlockIsValid(gameObjectToDrag, true);
        }

        // insideMagicHat makes the scale and wand tweens start only on entering or leaving the hat
        // bounds, not on every frame.
        if (hatBounds.bounds.Contains(gameObjectToDrag.transform.position))
        {
            //So dang vung magic hat
            if (!insideMagicHat)
            {
                insideMagicHat = true;
                gameObjectToDrag.transform.DOScale(Vector3.one * 0.5f, 0.2f);
                magicWandContainer.transform.DORotate(new Vector3(0, 0, -25), 0.25f);
            }
        }
        else
        {
            //Ko o trong vung magic hat
            if (insideMagicHat)
            {
                insideMagicHat = false;
                gameObjectToDrag.transform.DOScale(Vector3.one, 0.2f);
                magicWandContainer.transform.DORotate(Vector3.zero, 0.25f);
            }
        }
    }

    /// <summary>
    /// Resolves a finished touch in one of five ways: place the block, swap it with a hat, open the
    /// hat panel, snap the block back, or rotate it on a tap. It then always clears the drag state.
    /// </summary>
    private void TouchEnd()
    {
        if (gameObjectToDrag)
        {
            if (draggingMode)
            {
                //Dragging mode
                if (canFill)
                {
                    //Can drop
                    gs.PlaySound(gs.soundDrop);
                    board.PlaceSelectedBlockInPosition(gameObjectToDrag);
                }
                else
                {
                    //ko drop
                    if (insideMagicHat)
                    {
                        //Check dang dung trong vung magic hat
                        if (gameData.numMagicHat > 0)
                        {
                            //Mo trong so luong Magic hat
                            gs.PlaySound(gs.soundUseMagicHat);
                            gameData.numMagicHat--;
                            UpdateTextNumHat();
                            particleUseHat.Play();

                            // The new single block is created at the dragged block's current spot
                            // and tweened back to the tray position. gameObjectToDrag is
                            // reassigned because the dragged object was destroyed.
                            ReplaceBlockWithSmallBlock();
                            gameObjectToDrag = currentBlock.gameObject;
                            gameObjectToDrag.transform.DOMove(dragObjectOriginal, 0.25f);
                            magicWandContainer.transform.DORotate(Vector3.zero, 0.25f);
                        }
                        else
                        {
                            // With no hats left, the hat panel opens and the block returns to the
                            // tray at tray scale.
                            ButtonMagicHat();
                            gameObjectToDrag.transform.position = dragObjectOriginal;
                            gameObjectToDrag.transform.localScale = blockScale;
                        }
                    }
                    else
                    {
                        //not drop
                        gameObjectToDrag.transform.position = dragObjectOriginal;
                        gameObjectToDrag.transform.localScale = blockScale;
                    }
                }
            }
            else
            {
                // A touch that never passed the drag threshold rotates the current block.
                currentBlock.Rotate();
            }

            gameObjectToDrag = null;
            draggingMode = false;
            insideMagicHat = false;
            canFill = false;
        }
    }

    /// <summary>
    /// A pending hat reward delays the spawn; DidRunAnimationAddMagicHat spawns the block after the
    /// animation ends.
    /// </summary>
    public void StartNewBlock()
    {
        if (addMagicHat)
        {
            RunAnimationAddMagicHat();
        }
        else
        {
            RandomNewBlock(null);
        }
    }

    /// <summary>
    /// Null block data gives a random block, while saved data recreates a block. The block pops
    /// from zero scale to tray scale over 0.3 s, then the progress snapshot is refreshed.
    /// </summary>
    public void RandomNewBlock(BlockData blockData)
    {
        gs.PlayAudioSource(audioSourceRandom);
        currentBlock = blockRandom.GetRandomBlock(blockData);
        currentBlock.transform.SetParent(blockContainer.transform);
        currentBlock.transform.localPosition = Vector3.zero;
        currentBlock.transform.localScale = Vector3.zero;
        currentBlock.transform.DOScale(blockScale, 0.3f);

        //Cap nhat lai game progress hien tai
        UpdateCurrentProgress();

    }

    /// <summary>
    /// Keeps the old block's position, creates a single-cell block there, and passes the board's
    /// best replacement value as the only option when it is positive, or null otherwise.
    /// </summary>
    public void ReplaceBlockWithSmallBlock()
    {
        Vector3 pos = currentBlock.transform.position;
        Destroy(currentBlock.gameObject);
        currentBlock = null;

        currentBlock = Instantiate(blockOnePrefab);
        currentBlock.transform.SetParent(blockContainer.transform);
        currentBlock.transform.position = pos;

        int bestDot = board.GetBestReplaceDot();
        Debug.Log("Best dot " + bestDot);
        currentBlock.RandomBlock(-1, bestDot > 0 ? new int[] { bestDot } : null);

        UpdateCurrentProgress();
    }

    public Text GetPointsText(int points)
    {
        GameObject pointsCanvas = Instantiate(canvasPointsPrefab);
        Text textPoints = pointsCanvas.transform.GetChild(0).GetComponent<Text>();
        textPoints.text = "+" + points;

        return textPoints;
    }

    void UpdateTextScore()
    {
        textScore.text = score.ToString();
        textBestScore.text = isHex ? gameData.bestScoreHex.ToString() : gameData.bestScoreSquare.ToString();
    }

    void UpdateTextNumHat()
    {
        textNumHat.text = gameData.numMagicHat.ToString();
    }

    /// <summary>
    /// Animates the score text from lastScore to the new score over 0.5 s. Example: 950 plus 120
    /// makes 1070, and 1070 / 1000 = 1 is greater than 0, so a hat reward is flagged.
    /// </summary>
    public void IncreasePoints(int plusPoints)
    {
        score += plusPoints;
        StartCoroutine(Utilities.CoroutineIncreasePoint(textScore, .5f, lastScore, score));
        lastScore = score;

        int numHatCanAdd = score / STEP_ADD_HAT;
        if (numHatCanAdd > currentNumHatAdd)
        {
            addMagicHat = true;
            currentNumHatAdd = numHatCanAdd;
        }
    }

    /// <summary>
    /// Timeline: an elastic pop-in over 1 s, then at 1.6 s the panel hides its background, shrinks
    /// and flies to the hat icon over 0.5 s, then the finish step runs. The message uses the
    /// reached step; 2 steps give "Reached 2000".
    /// </summary>
    private void RunAnimationAddMagicHat()
    {
        addMagicHat = false;
        gs.PlaySound(gs.soundMergeM);
        magicHatAdd = Instantiate(magicHatAddPrefab);
        magicHatAdd.textMessage.text = "Reached " + currentNumHatAdd * STEP_ADD_HAT;
        magicHatAdd.transform.localScale = Vector3.zero;
        magicHatAdd.transform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
        magicHatAdd.transform.DOScale(Vector3.one * 0.1f, 0.5f).SetDelay(1.6f);

        Sequence sequence = DOTween.Sequence();
        sequence.AppendInterval(1.6f);
        sequence.AppendCallback(() =>
        {
            magicHatAdd.background.SetActive(false);
        });
        sequence.Append(magicHatAdd.transform.DOMove(magicHat.transform.position, 0.5f).SetEase(Ease.InSine));
        sequence.AppendCallback(() =>
        {
            DidRunAnimationAddMagicHat();
        });
        sequence.Play();
    }

    /// <summary>
    /// Completes the reward: punches the hat counter, removes the popup, adds one hat and spawns
    /// the next block.
    /// </summary>
    private void DidRunAnimationAddMagicHat()
    {
        gs.PlaySound(gs.soundUseMagicHat);
        Vector3 scale = textNumHat.gameObject.transform.localScale;
        textNumHat.gameObject.transform.DOPunchScale(scale * 1.3f, 0.7f, 10, 1);
        Destroy(magicHatAdd.gameObject);

        gameData.numMagicHat++;
        UpdateTextNumHat();
        particleUseHat.Play();
        RandomNewBlock(null);
    }

    /// <summary>
    /// Keeps the best score per board mode and saves null progress so the next visit starts fresh.
    /// The panel appears after 0.8 s through Invoke by method name, so renaming ShowCanvasGameOver
    /// breaks it. The score is reported only for a signed-in user, and the result is ignored.
    /// </summary>
    public void GameOver()
    {
        gameState = GameState.GameOver;

        gs.PlaySound(gs.soundGameOver);
        string key = string.Empty;

        if (isHex)
        {
            key = "YOUR_HEX_LEADERBOARD_ID";
            if (score > gameData.bestScoreHex)
            {
                gameData.bestScoreHex = score;
            }
        }
        else
        {
            key = "YOUR_SQUARE_LEADERBOARD_ID";
            if (score > gameData.bestScoreSquare)
            {
                gameData.bestScoreSquare = score;
            }
        }
        currentProgress = null;
        SaveCurrentProgress();

        Invoke("ShowCanvasGameOver", 0.8f);

        if (Social.localUser.authenticated)
        {
            Social.ReportScore(score, key, success => { });
        }
    }

    void ShowCanvasGameOver()
    {
        Instantiate(canvasGameOverPrefab);
    }

    public void Home()
    {
        // Saves before loading the Home scene so the round can be resumed.
        SaveCurrentProgress();

        //mo scene Home
        GlobalServices.instance.PlayButtonSound();
        SceneManager.LoadScene("Home");
    }

    public void Replay()
    {
        InitFromStart();
    }

    public void ButtonPause()
    {
        Instantiate(canvasPausePrefab);

        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_pause");
    }

    public void ButtonMagicHat()
    {
        Instantiate(canvasMagicHatPrefab);
        Firebase.Analytics.FirebaseAnalytics.LogEvent("game_click_magic_hat");
    }

    public void BuyMagicHat()
    {
        // Adds three hats to the shared game data; nothing here writes that data to storage.
        gameData.numMagicHat += 3;
        UpdateTextNumHat();
    }

    /// <summary>
    /// After game over the snapshot is null, so nothing resumable gets saved.
    /// </summary>
    public void UpdateCurrentProgress()
    {
        if (gameState == GameState.GameOver)
        {
            currentProgress = null;
        }
        else
        {
            currentProgress = GameProgress.GetGameProgress(instance);
        }
    }

    /// <summary>
    /// Writes the snapshot into this mode's slot and persists it; a null snapshot clears that slot.
    /// </summary>
    public void SaveCurrentProgress()
    {
        ProgressData progressData = ProgressData.GetSharedProgressData();
        if (isHex)
        {
            progressData.progressHex = currentProgress;
        }
        else
        {
            progressData.progress1010 = currentProgress;
        }

        ProgressData.SaveGame();
    }

    public GameProgress GetCurrentGameProgress()
    {
        ProgressData progressData = ProgressData.GetSharedProgressData();
        if (isHex)
        {
            return progressData.progressHex;
        }
        
        return progressData.progress1010;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Saves only when the app is being paused, not when it resumes.
        if (pauseStatus)
        {
            SaveCurrentProgress();
        }
    }

    void OnApplicationQuit()
    {
        SaveCurrentProgress();
    }

    void OnDestroy()
    {
        SaveCurrentProgress();
    }
}
