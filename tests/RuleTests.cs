/*
 * Checks the single rules behind the jobs: hex and square merging and chaining, clearing by the
 * special tile, highlight and fit while dragging, turning a piece, the hat's choice of dot,
 * progress kept per mode, saved game data and paid purchases. Most tests set up the board with
 * Open and act through host commands. The GameData test calls Load and Save directly, without
 * starting the game.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, each through the game's own code.
/// </summary>
public class RuleTests : Play
{
    [Fact]
    public void HexMergeTakesEveryConnectedEqualTileAndChainsFromTheUpgradedOne()
    {
        Start();
        // Four 1s sit around and on the centre, with 2s on (1, -1) and (0, -1), which match the
        // centre only once it has upgraded to 2.
        Open(true, 0, 2, new[] { 1 }, -1, 0, 1, -1, 1, 1, 0, 1, 1, 1, -1, 2, 0, -1, 2);
        DropHex(0, 0);
        // The chained second merge runs after the first, so the test waits longer.
        Run("wait 1.5");
        // (3 + 1) x 1 for the four 1s, then (2 + 1) x 2 for the upgraded tile and the two 2s.
        Assert.Equal(10, Game.score);
        Assert.Equal(3, Dot(0, 0));
        // All six merged tiles end as one 3 on the centre.
        Assert.Equal(1, Filled());
    }

    [Fact]
    public void SquareMergesOnlyAlongRowsAndColumnsAndItsSpecialTileClearsAllEightAround()
    {
        Start();
        // The 1s are diagonal to (1, 1), so a 1 dropped there merges with none of them: 5 tiles
        // and no score.
        Open(false, 0, 2, new[] { 1 }, 0, 0, 1, 2, 2, 1, 0, 2, 1, 2, 0, 1);
        DropSquare(1, 1);
        Assert.Equal(5, Filled());
        Assert.Equal(0, Game.score);

        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome");
        // 6s on (2, 1) and (1, 2) meet the 6 dropped on (2, 2); the six other cells around it hold
        // 1 to 3, and the 4 on (0, 0) is out of reach.
        Open(false, 0, 6, new[] { 6 }, 2, 1, 6, 1, 2, 6, 1, 1, 1, 1, 3, 2, 3, 1, 3, 3, 3, 1, 2, 3, 2, 3, 2, 3, 0, 0, 4);
        DropSquare(2, 2);
        // (2 + 1) x 6 for the merge, then 7 + 1 for M and 1 + 2 + 3 + 1 + 2 + 3 for its neighbours.
        Assert.Equal(38, Game.score);
        Assert.Equal(1, Filled());
        Assert.Equal(4, Dot(0, 0));
    }

    [Fact]
    public void SquareWithOnlyLoneFreeCellsGivesASingleTileAndEndsWhenFull()
    {
        Start();
        // Every cell but (0, 0) and (2, 2) is filled in a checkerboard of 1s and 2s, so no
        // neighbours match; for example cell 7 is row 1, column 2 with dot 2.
        int[] cells = Enumerable.Range(0, 25).Where(c => c != 0 && c != 12)
            .SelectMany(c => new[] { c / 5, c % 5, 1 + (c / 5 + c % 5) % 2 }).ToArray();
        Open(false, 200, 1, new[] { 3 }, cells);
        DropSquare(0, 0);
        // Only lone cells are free, so no two-tile piece fits and the next piece is a single tile.
        Assert.False(Game.board.canRandomTwo);
        Assert.Equal(new[] { 1 }, Piece());
        // The 3 merged with nothing and one cell is still free, so play goes on.
        Assert.Equal(GameController.GameState.Playing, Game.gameState);

        DropSquare(2, 2);
        Assert.Contains("Canvas CanvasGameOver", Show());
        Assert.Equal(200, Data.bestScoreSquare);
        // Filling the last cell ends the game, keeps 200 as the square best and clears the square
        // save.
        Assert.Null(ProgressData.GetSharedProgressData().progress1010);
    }

    [Fact]
    public void PieceIsHighlightedOverFreeCellsPutBackWhereItDoesNotFitAndTurnedByATap()
    {
        Start();
        Open(true, 0, 3, new[] { 1, 2 }, 0, 1, 3);
        // The first move lights the centre, matrix [3, 3], in the lighter shade of the first tile
        // colour.
        Run("touch began 540 560", "touch moved 540 960");
        Color lighter = Utilities.getLighterColor(Tile.colors[0]);
        Assert.Equal(lighter, Game.board.matrix[3, 3].GetComponent<SpriteRenderer>().color);
        // The piece does not fit at world (0.3464, 0.6), so it goes back to (0, -4) and the
        // highlight clears.
        Run("touch moved 574.64 1020", "touch ended 574.64 1020", "wait 1.5");
        Assert.Equal(1, Filled());
        Assert.Equal(new Vector3(0, -4), Game.currentBlock.transform.position);
        Assert.NotEqual(lighter, Game.board.matrix[3, 3].GetComponent<SpriteRenderer>().color);

        // A touch that begins and ends at the same point turns the piece: now the 2 lands on (-1,
        // 0) and not on (1, 0), as it does in the unturned JobTests case.
        Run("touch began 540 560", "touch ended 540 560", "wait 0.5");
        DropHex(0, 0);
        Assert.Equal(1, Dot(0, 0));
        Assert.Equal(2, Dot(-1, 0));
        Assert.Equal(0, Dot(1, 0));
    }

    [Fact]
    public void HatHintIsTheHighestDotThatWouldMergeOrNoneAndMilestonesAlreadyReachedGiveNoHat()
    {
        Start();
        // The board holds two 2s and two 3s, and the hat picks 3, the highest dot that would
        // merge.
        Open(true, 2350, 3, new[] { 1, 2 }, 2, 0, 2, 2, -1, 2, -2, 0, 3, -2, 1, 3);
        Drag(3.5f, -5);
        Assert.Equal(new[] { 3 }, Piece());
        // The two 3s on the board and the piece's tile carry the Tile3 tag.
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("Tile3").Length);

        DropHex(-1, 0);
        // Three 3s add 9, no milestone message appears, and one of the three hats is spent.
        Assert.Equal(2359, Game.score);
        Assert.DoesNotContain("Reached", Show());
        Assert.Equal(2, Data.numMagicHat);
        Drag(3.5f, -5);
        // Once the 3s have merged, the next hat gives 2 from the remaining pair.
        Assert.Equal(new[] { 2 }, Piece());

        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome");
        Open(true, 0, 2, new[] { 3 }, 0, 0, 1, 2, 0, 2);
        // Neither the lone 1 nor the lone 2 would merge, so the result is -1.
        Assert.Equal(-1, Game.board.GetBestReplaceDot());
    }

    [Fact]
    public void ProgressIsKeptPerModeAndClearedByReplayAndGameOver()
    {
        Start();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5");
        DropHex(0, 0);
        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome", "click CanvasHome.ButtonPlay1010", "wait 0.5");
        Assert.Equal(0, Filled());
        DropSquare(2, 2);
        Run("click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonReplay", "wait 0.5", "click GameController.ButtonPause", "wait 0.5", "click CanvasPause.ButtonHome");
        ProgressData saved = ProgressData.GetSharedProgressData();
        // Hex keeps its two tiles, while the replayed square game is saved empty.
        Assert.Equal(2, saved.progressHex.matrix.Cast<TileData>().Count(cell => cell != null));
        Assert.Equal(0, saved.progress1010.matrix.Cast<TileData>().Count(cell => cell != null));

        Open(true, 300, 4, new[] { 4 }, JobTests.ColouredHexBoard());
        DropHex(0, 0);
        // Game over clears the hex save at once, before the wait that shows the dialog.
        Assert.Null(ProgressData.GetSharedProgressData().progressHex);
        Run("wait 1", "click CanvasGameOver.ButtonHome", "click CanvasHome.ButtonPlayHex", "wait 0.5");
        Assert.Equal(0, Filled());
        Assert.Equal(0, Game.score);
    }

    [Fact]
    public void GameDataStartsWithThreeHatsAndSoundOnThenKeepsWhatIsSaved()
    {
        // Called without Start, so Load reads from the fresh save folder that Play set up.
        GameData first = GameData.Load();
        Assert.Equal(3, first.numMagicHat);
        Assert.False(first.isSoundOff || first.isMusicOff || first.isDay || first.isAdsRemoved);

        first.numMagicHat = 0;
        first.bestScoreHex = 7;
        first.bestScoreSquare = 9;
        first.isDay = true;
        first.isSoundOff = true;
        first.Save();
        PlayerPrefs.Save();
        // The values have to survive PlayerPrefs.Save and Reset before the second Load.
        PlayerPrefs.Reset();
        GameData again = GameData.Load();
        Assert.Equal(new[] { 0, 7, 9 }, new[] { again.numMagicHat, again.bestScoreHex, again.bestScoreSquare });
        Assert.True(again.isDay && again.isSoundOff);
        Assert.False(again.isMusicOff || again.isAdsRemoved);
    }

    [Fact]
    public void HatPurchaseAddsThreeHatsOnlyWhenPaid()
    {
        Start();
        Run("click CanvasHome.ButtonPlayHex", "wait 0.5", "click GameController.ButtonMagicHat", "wait 0.5", "click CanvasMagicHat.ButtonBuyNow", "wait 0.5");
        // The first purchase is refused, which leaves 3 hats and closes the dialog.
        Assert.Contains("Store purchase mergehexa.3magichats: not paid", output.ToString());
        Assert.Equal(3, Data.numMagicHat);
        Assert.DoesNotContain("Canvas CanvasMagicHat", Show());

        UnityPurchasing.answersPaid = true;
        Run("click GameController.ButtonMagicHat", "wait 0.5", "click CanvasMagicHat.ButtonBuyNow", "wait 0.5");
        // Once paid, the purchase adds three hats, taking 3 to 6.
        Assert.Equal(6, Data.numMagicHat);
        Assert.Contains("Text TextNumHat: 6", Show());
    }
}
