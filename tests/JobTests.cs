/*
 * Plays each job of the game end to end. Each test starts the game through Play and, where the
 * board matters, sets up a saved game with Open. It then acts through host commands (clicks,
 * touches, keys, waits) and checks the text that Show prints, the console output of ads, store and
 * leaderboard, and the shared GameController and GameData. Tests that need a second run of the app
 * call Restart, which keeps the save folder, so they check what was stored.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// One test for each job of the game, driven through the host's commands.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void StartShowsTheHigherBestScoreAndEnablesWatchAdsOnceAVideoIsLoaded()
    {
        // The hex best is 120 and the square best 300, so the home screen has to show the larger
        // one, 300.
        PlayerPrefs.SetInt("bestScoreHex", 120);
        PlayerPrefs.SetInt("bestScoreSquare", 300);
        PlayerPrefs.Save();
        Start();
        string home = Show();
        Assert.Contains("Scene Home", home);
        Assert.Contains("Text TextBestScore: 300", home);
        // The button is off at first start and on after a round trip through a game and back home,
        // which the test takes as the video having loaded.
        Assert.Contains("Button ButtonWatchAds: off", home);
        Assert.Contains("Music playing", home);
        Assert.Contains("Background " + GlobalServices.colorBackgroundNight, home);
        Assert.Contains("Ad banner shown at Bottom", output.ToString());
        Assert.True(Social.localUser.authenticated);

        Run("click CanvasHome.ButtonPlayHex", "wait 0.5", "click GameController.ButtonPause", "click CanvasPause.ButtonHome");
        Assert.Contains("Button ButtonWatchAds: on", Show());
    }

    [Fact]
    public void HexPiecePlacedOnFreeCellsMergesThreeEqualTiles()
    {
        Start();
        // The piece is 1 then 2, with two 1s on (-1, 0) and (-1, 1); both are neighbours of (0,
        // 0), so a 1 dropped there makes three equal tiles.
        Open(true, 0, 2, new[] { 1, 2 }, -1, 0, 1, -1, 1, 1);
        // On a radius-3 board, the 49 cells of the 7 x 7 matrix minus the 12 corners where |q + r|
        // > 3 leave 37 cells.
        Assert.Equal(37, Game.board.matrix.Cast<GameObject>().Count(cell => cell));
        DropHex(0, 0);
        // The 1 landed on (0, 0) and became a 2, and the piece's 2 landed on (1, 0); two 2s are
        // not three, so nothing merges further and 2 tiles remain.
        Assert.Equal(2, Dot(0, 0));
        Assert.Equal(2, Dot(1, 0));
        Assert.Equal(2, Filled());
        // Three tiles of dot 1 score 3 x 1 = 3.
        Assert.Contains("Text TextScore: 3", Show());
        Assert.True(Game.currentBlock);
    }

    [Fact]
    public void SquarePieceMergesWithItsRowAndColumnNeighbours()
    {
        Start();
        Open(false, 0, 2, new[] { 1 }, 0, 0, 1, 1, 1, 1);
        // DropSquare sends row 0, column 1 to world (-1, 1.8), screen (440, 1140); the row
        // neighbour (0, 0) and the column neighbour (1, 1) both hold 1s.
        DropSquare(0, 1);
        Assert.Equal(2, Dot(0, 1));
        Assert.Equal(1, Filled());
        Assert.Contains("Text TextScore: 3", Show());
        // canRandomTwo stays true on this nearly empty board, unlike the RuleTests case where only
        // lone cells are free.
        Assert.True(Game.board.canRandomTwo);
    }

    [Fact]
    public void MergeIntoSpecialTileClearsItAndItsNeighbours()
    {
        Start();
        // Three 6s meet at the centre, and 1, 2 and 3 sit on the neighbours (1, 0), (1, -1) and
        // (0, -1); the 4 on (2, 0) is two steps away.
        Open(true, 0, 6, new[] { 6 }, -1, 0, 6, -1, 1, 6, 1, 0, 1, 1, -1, 2, 0, -1, 3, 2, 0, 4);
        DropHex(0, 0);
        // (2 + 1) x 6 for the merge, then 7 + 1 for M and 1 + 2 + 3 for the neighbours it clears.
        Assert.Equal(32, Game.score);
        Assert.Equal(1, Filled());
        // Only the 4 outside the centre's ring of neighbours survives.
        Assert.Equal(4, Dot(2, 0));
    }

    [Fact]
    public void MagicHatSwapsPieceForBestTileThenOffersToBuyMore()
    {
        PlayerPrefs.SetInt("numMagicHats", 1);
        PlayerPrefs.Save();
        Start();
        Open(true, 0, 2, new[] { 1, 2 }, 2, 0, 2, 2, -1, 2);
        // Drag maps world (3.5, -5) to screen (890, 460); dropping there spends the one hat and
        // turns the piece into a single 2, the dot of the two 2s it could merge with.
        Drag(3.5f, -5);
        Assert.Equal(new[] { 2 }, Piece());
        Assert.Contains("Text TextNumHat: 0", Show());
        // The host's pause command runs before the restart, and the kept piece after it shows that
        // the swap was saved by then.
        Run("pause");
        Restart();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5");
        Assert.Equal(new[] { 2 }, Piece());

        // With no hats left, the same drag opens CanvasMagicHat instead, leaves the piece
        // unchanged and sends it back to its container at world (0, -4).
        Drag(3.5f, -5);
        Assert.Contains("Canvas CanvasMagicHat", Show());
        Assert.Equal(new[] { 2 }, Piece());
        Assert.True(Vector3.Distance(new Vector3(0, -4), Game.currentBlock.transform.position) < 0.01f);
    }

    [Fact]
    public void ThousandPointsShowsTheHatAnimationThenAddsAHat()
    {
        Start();
        // Three 5s give 15 points, which takes 990 to 1005, past 1000.
        Open(true, 990, 5, new[] { 5 }, -1, 0, 5, -1, 1, 5);
        DropHex(0, 0);
        Assert.Contains("Text TextMessage: Reached 1000", Show());
        // While the message shows there is no piece to play; after 2 seconds the hats go from the
        // starting 3 to 4 and a piece comes back.
        Assert.False(Game.currentBlock);
        Run("wait 2");
        Assert.Equal(4, Data.numMagicHat);
        Assert.True(Game.currentBlock);
        Assert.DoesNotContain("Reached", Show());
    }

    [Fact]
    public void PauseContinuesReplaysAndGoesHome()
    {
        Start();
        // A 2 on the centre and a score of 50, both cleared by Replay below.
        Open(true, 50, 2, new[] { 1 }, 0, 0, 2);
        Run("click GameController.ButtonPause", "wait 0.5");
        Assert.Contains("Canvas CanvasPause", Show());
        Assert.Equal(GameController.GameState.Pause, Game.gameState);
        Run("click CanvasPause.ButtonContinue", "wait 0.5");
        Assert.DoesNotContain("Canvas CanvasPause", Show());
        Assert.Equal(GameController.GameState.Playing, Game.gameState);

        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonReplay", "wait 0.5");
        Assert.Equal(0, Filled());
        Assert.Contains("Text TextScore: 0", Show());
        Assert.Equal(GameController.GameState.Playing, Game.gameState);
        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome");
        Assert.Contains("Scene Home", Show());
    }

    [Fact]
    public void FullBoardEndsTheGameKeepsTheBestAndReportsIt()
    {
        PlayerPrefs.SetInt("bestScoreHex", 100);
        PlayerPrefs.Save();
        Start();
        // 36 cells hold dots 1 to 3 with no equal neighbours, and the 4 has no match, so dropping
        // it on the centre fills the board without a merge.
        Open(true, 500, 4, new[] { 4 }, ColouredHexBoard());
        DropHex(0, 0);
        // Game over appears after the wait, and the saved best of 100 gives way to 500.
        Run("wait 1");
        string shown = Show();
        Assert.Contains("Canvas CanvasGameOver", shown);
        Assert.Contains("Text GameOverScore: 500", shown);
        Assert.Contains("Text GameOverBestScore: 500", shown);
        Assert.Equal(500, Data.bestScoreHex);
        Assert.Contains("Ad InterstitialAd shown", output.ToString());

        Run("click CanvasGameOver.ButtonHome", "click CanvasHome.ButtonLeaderboard");
        // The leaderboard id and the reported score appear together in the console.
        Assert.Contains("YOUR_HEX_LEADERBOARD_ID 500", output.ToString());
    }

    [Fact]
    public void LeavingAGameKeepsItForTheNextVisit()
    {
        Start();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5");
        // This drops a fresh hex game's first piece; the later count of 2 shows that it has two
        // tiles.
        DropHex(0, 0);
        string before = Show();
        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome", "click CanvasHome.ButtonPlayHex", "wait 0.5");
        string after = Show();
        Assert.Equal(2, Filled());
        // Only Board and Piece lines are compared, so the other shown lines may differ between the
        // visits.
        Assert.Equal(before.Split('\n').Where(l => l.StartsWith("Board") || l.StartsWith("Piece")), after.Split('\n').Where(l => l.StartsWith("Board") || l.StartsWith("Piece")));
    }

    [Fact]
    public void OptionsTakeEffectAtOnceAndAreKept()
    {
        Start();
        Run("click CanvasHome.ButtonOptions", "wait 0.5", "click CanvasOptions.ButtonMusic", "click CanvasOptions.ButtonDayNight");
        // The options canvas is looked up among the scene objects so its sprite and panel colour
        // can be read directly.
        CanvasOptions options = Engine.sceneObjects.Select(go => go.GetComponent<CanvasOptions>()).First(c => c);
        Assert.Same(GlobalServices.instance.spriteMusicOff, options.imageMusic.sprite);
        // Day mode turns the main panel white.
        Assert.Equal(Color.white, options.panelMain.GetComponent<UnityEngine.UI.Image>().color);
        Assert.Contains("Music off", Show());
        Assert.Contains("Background " + GlobalServices.colorBackgroundDay, Show());

        Run("click CanvasOptions.ButtonClose", "wait 0.5", "quit");
        // Restart keeps the save folder, so both options come back from what quit saved.
        Restart();
        Assert.Contains("Music off", Show());
        Assert.Contains("Background " + GlobalServices.colorBackgroundDay, Show());
    }

    [Fact]
    public void RateOpensTheStorePageAndLeaderboardShows()
    {
        Start();
        Run("click CanvasHome.ButtonRate", "click CanvasHome.ButtonLeaderboard");
        Assert.Contains("OpenURL market://details?id=com.example.puzzle", output.ToString());
        Assert.Contains("Leaderboard:", output.ToString());
    }

    [Fact]
    public void WatchedVideoCreditsHatsOnReturnAndOtherReturnsShowAnInterstitial()
    {
        Start();
        // The test plays a game and goes home first, the same round trip that turns watch-ads on
        // in the first test.
        Run("click CanvasHome.ButtonPlay1010", "wait 0.5", "click GameController.ButtonPause", "click CanvasPause.ButtonHome");
        Run("click CanvasHome.ButtonWatchAds");
        Assert.Equal(4, Data.numMagicHat);
        Assert.Contains("Text Text: You received 1 magic hats!", Show());
        // Coming back from the video shows no interstitial, while the later pause and resume does.
        Assert.DoesNotContain("Ad InterstitialAd shown", output.ToString());

        Run("wait 0.5", "click CanvasGame.HidePanelMain", "wait 0.5", "pause", "resume");
        Assert.Contains("Ad InterstitialAd shown", output.ToString());
    }

    [Fact]
    public void RemoveAdsIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Start();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5", "click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonRemoveAds");
        Assert.Contains("Store purchase mergehexa.removeads: not paid", output.ToString());
        Assert.False(Data.isAdsRemoved);

        // From here on, the store answers every purchase as paid.
        UnityPurchasing.answersPaid = true;
        Run("click CanvasPause.ButtonRemoveAds", "pause", "resume");
        Assert.True(Data.isAdsRemoved);
        Assert.Contains("Ad banner removed", output.ToString());
        // With ads removed, the pause and resume shows no interstitial.
        Assert.DoesNotContain("Ad InterstitialAd shown", output.ToString());
    }

    [Fact]
    public void BackKeyOpensOneQuitDialogAndQuitSavesTheGame()
    {
        Start();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5");
        DropHex(0, 0);
        // Two presses of Escape still leave a single quit dialog.
        Run("key Escape", "key Escape", "wait 0.5");
        Assert.Single(Show().Split('\n'), line => line == "Canvas CanvasQuit");
        Run("click CanvasQuit.ButtonCancel", "wait 0.5");
        Assert.DoesNotContain("Canvas CanvasQuit", Show());

        Run("key Escape", "wait 0.5", "click CanvasQuit.ButtonQuit");
        // Quit saves the game: after Restart the two dropped tiles come back.
        Assert.True(Engine.hasQuit);
        Restart();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5");
        Assert.Equal(2, Filled());
    }

    // Every hex cell but the centre, coloured 1 to 3 by (q - r) mod 3 so that no two neighbours match.
    internal static int[] ColouredHexBoard()
    {
        // A step to a hex neighbour changes q - r by 1 or 2, never by a multiple of 3, so
        // neighbours always differ; for example (1, 0) gets 2 and (0, 1) gets 3, and the 36 cells
        // leave only (0, 0) free.
        return Enumerable.Range(-3, 7).SelectMany(q => Enumerable.Range(-3, 7).Select(r => new { q, r }))
            .Where(h => System.Math.Abs(h.q + h.r) <= 3 && (h.q != 0 || h.r != 0))
            .SelectMany(h => new[] { h.q, h.r, 1 + ((h.q - h.r) % 3 + 3) % 3 }).ToArray();
    }
}
