/*
 * A two-tile block keeps its tiles in a small grid shaped like its orientation. It lays them out
 * from a saved or freshly drawn angle, then turns a quarter step per Rotate call. The grid is
 * updated at once, while the visible turn is animated with DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class BlockS : Block {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// The current turn animation. Rotate ignores calls while it plays, so the grid never runs
    /// ahead of the visible rotation.
    /// </summary>
    Tweener rotateTweener;

    /// <summary>
    /// A new block draws its orientation; a saved one (tileDots given) keeps its stored randAngle.
    /// </summary>
    public override bool RandomBlock(int randAngle, int[] tileDots) {
        Tile tileL = transform.Find("TileL").gameObject.GetComponent<Tile>();
        Tile tileR = transform.Find("TileR").gameObject.GetComponent<Tile>();
        // Random.Range(0, 2) gives 0 or 1. A value of 0 lays the tiles out as a horizontal 1x2
        // grid, and 1 as a vertical 2x1 grid.
        if (tileDots == null) randAngle = Random.Range(0, 2);
        randomAngle = randAngle;
        if (randAngle == 0) {
            matrix = new GameObject[1, 2];
            matrix[0, 0] = tileL.gameObject;
            matrix[0, 1] = tileR.gameObject;
        } else {
            matrix = new GameObject[2, 1];
            matrix[0, 0] = tileL.gameObject;
            matrix[1, 0] = tileR.gameObject;
            rotationAngle = -90;
            // When a tile starts at z 0, it turns +90 while the block turns -90, so its net screen
            // rotation stays 0.
            tileL.transform.Rotate(0, 0, tileL.transform.rotation.eulerAngles.z - rotationAngle);
            tileR.transform.Rotate(0, 0, tileR.transform.rotation.eulerAngles.z - rotationAngle);
            transform.Rotate(0, 0, rotationAngle);
        }
        if (tileDots != null) {
            tileL.UpdateTileUI(tileDots[0], false);
            tileR.UpdateTileUI(tileDots[1], false);
        }
        else {
            // The second tile excludes the first tile's dot, so the two fresh dots always differ.
            int lastDot = tileL.RandomTile(-1);
            tileR.RandomTile(lastDot);
        }
        return true;
    }

    public override void Rotate() {
        if (rotateTweener != null && rotateTweener.IsPlaying()) return;
        GlobalServices globalServices = GlobalServices.instance;
        globalServices.PlaySound(globalServices.soundRotate);
        rotationAngle += 90;
        // Wraps at 360. Starting from -90, the angle steps through 0, 90, 180, 270 and back to 0.
        if (rotationAngle == 360) rotationAngle = 0;
        int numRows = matrix.GetLength(0);
        int numCols = matrix.GetLength(1);
        // Rows and columns swap. For example, 1x2 [L, R] becomes 2x1 with newMatrix[0,0] =
        // matrix[0,1] = R and newMatrix[1,0] = L.
        GameObject[,] newMatrix = new GameObject[numCols, numRows];
        for (int i = 0; i < newMatrix.GetLength(0); i++) {
            for (int j = 0; j < newMatrix.GetLength(1); j++) {
                newMatrix[i, j] = matrix[j, numCols-1-i];
                // Each tile turns -90 against the block's +90 tween, so it keeps its screen
                // orientation.
                newMatrix[i, j].transform.Rotate(Vector3.forward, -90);
            }
        }
        matrix = newMatrix;
        // LocalAxisAdd adds 90 degrees to the current rotation over 0.2 seconds instead of setting
        // an absolute angle.
        rotateTweener = transform.DORotate(new Vector3(0.0f, 0.0f, 90.0f), 0.2f, RotateMode.LocalAxisAdd);
    }

}
