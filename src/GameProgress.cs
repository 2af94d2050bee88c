/*
 * Copies the running game into plain data for saving: score and top dot from the controller, one
 * TileData per filled board cell at the same indices as matrixFill, and the waiting piece's angle
 * and tile dots.
 */
using UnityEngine;

/// <summary>
/// One mode's game in progress: score, top dot, the board's tiles laid out like board.matrixFill and
/// the waiting piece.
/// </summary>
public class GameProgress
{
    public int pointsScored;
    public int maxDot;
    public TileData[,] matrix;
    public BlockData block;

    public static GameProgress GetGameProgress(GameController gameController)
    {
        GameProgress progress = new GameProgress();
        progress.pointsScored = gameController.score;
        progress.maxDot = gameController.MAX_DOT;

        GameObject[,] matrixFill = gameController.board.matrixFill;
        progress.matrix = new TileData[matrixFill.GetLength(0), matrixFill.GetLength(1)];
        for (int i = 0; i < matrixFill.GetLength(0); i++)
        {
            for (int j = 0; j < matrixFill.GetLength(1); j++)
            {
                // Empty cells stay null, so only filled cells are saved.
                if (matrixFill[i, j])
                {
                    progress.matrix[i, j] = new TileData { dot = matrixFill[i, j].GetComponent<Tile>().dot };
                }
            }
        }

        Block currentBlock = gameController.currentBlock;
        // With no waiting piece, block stays null.
        if (currentBlock)
        {
            progress.block = new BlockData { randAngle = currentBlock.randomAngle, tileDots = new int[currentBlock.tiles.Length] };
            for (int i = 0; i < currentBlock.tiles.Length; i++)
            {
                progress.block.tileDots[i] = currentBlock.tiles[i].dot;
            }
        }

        return progress;
    }
}
