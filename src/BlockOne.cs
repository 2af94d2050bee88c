/*
 * Single-tile variant: N becomes 0, so the matrix is 1 by 1 and holds one tile at the origin. The
 * angle argument is ignored and no rotation is applied.
 */
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class BlockOne : Block {
    void Start() {
    }

    public override bool RandomBlock(int randAngle, int[] tileDots) {
        N = 0;
        matrix = new GameObject[2 * N + 1, 2 * N + 1];
        if (tileDots != null) {
            tiles[0].UpdateTileUI(tileDots[0], false);
        } else {
            tiles[0].RandomTile(-1);
        }
        hexPoints[0] = new Hex(0, 0, 0);
        Utilities.SetHexMatrixValue(matrix, N, hexPoints[0], tiles[0].gameObject);
        return true;
    }

    void Update() {
    }
}
