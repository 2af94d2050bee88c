/*
 * Builds and turns a two-tile hex piece. RandomBlock picks one of three neighbour offsets, fills
 * both tiles, stores them in a small hex-indexed matrix, then turns the block while
 * counter-turning the tiles. GetRandomAngle asks the board which offsets fit. Rotate swaps the
 * tiles in the matrix and spins the block half a turn.
 */
using DG.Tweening;
using UnityEngine;

public class Block : MonoBehaviour {
    GameObject tileCenter;
    public Tile[] tiles; //two tiles in one block
    public GameObject[,] matrix;

    protected float rotationAngle;
    public int randomAngle;

    DG.Tweening.Sequence seqRotate;

    public int N = 1;
    public Hex[] hexPoints =  new Hex[2];
    /// <summary>
    /// Index i of deltas pairs with index i of rotationAngles: offset (0,1,-1) uses 60 degrees,
    /// (1,0,-1) uses 0 and (1,-1,0) uses -60.
    /// </summary>
    static Hex[] deltas = new[]{new Hex(0,1,-1), new Hex(1,0,-1), new Hex(1,-1,0)};
    static float[] rotationAngles = new[] {60.0f, 0.0f, -60.0f};

    void Start() {
    }

    void Update() {
    }

    public virtual bool RandomBlock(int randAngle, int[] tileDots) {   //tileDots != null used for continuing gameplay
        randomAngle = randAngle;
        if (randomAngle < 0) {
            randomAngle = GetRandomAngle();
        }

        hexPoints[0] = new Hex(0, 0, 0);
        hexPoints[1] = deltas[randomAngle];

        // With N = 1 the matrix is 3 by 3, which holds the origin and any of the three offsets.
        matrix =  new GameObject[2 * N + 1, 2 * N + 1];
        if (tileDots != null) {
            tiles[0].UpdateTileUI(tileDots[0], false);
            tiles[1].UpdateTileUI(tileDots[1], false);
        } else {
            tiles[0].RandomTile(-1);
            tiles[1].RandomTile(tiles[0].dot);
        }
        Utilities.SetHexMatrixValue(matrix, N, hexPoints[0], tiles[0].gameObject);
        Utilities.SetHexMatrixValue(matrix, N, hexPoints[1], tiles[1].gameObject);
        

        rotationAngle = rotationAngles[randomAngle];
        this.transform.Rotate(0, 0, rotationAngle);
        // Tiles turn back by the block's angle, so for index 0 the block turns 60 and each tile
        // -60, leaving tile art unrotated.
        tiles[0].transform.Rotate(0, 0, -rotationAngle);
        tiles[1].transform.Rotate(0, 0, -rotationAngle);

        return true;
    }

    public static int GetRandomAngle() {
        int[] angles = new[] {0,1,2};
        Utilities.Shuffle(angles);
        // Tries the shuffled orientations in turn and returns the first one the board accepts, or
        // -1 if none fits.
        for (int i=0; i<angles.Length; ++i) {
            int angle = angles[i];
            Hex[] hexArray = new[] {
                new Hex(0,0,0),
                deltas[angle],
            };
            if (Board.instance.CheckCanFill(hexArray)) {
                return angle;
            }
        }
        return -1;
    }
    
    public Vector3 GetCenterTilePosition() {    //because pivot is the top tile
        GameObject centerTile = Utilities.GetHexMatrixValue(matrix, N, hexPoints[0]);    //index of Hex(0,0,0)
        return centerTile.transform.position;
    }

    public virtual void Rotate() {
        // Ignores presses while the previous half-turn tween is still playing.
        if (seqRotate != null && seqRotate.IsPlaying()) return;
        
        GlobalServices globalServices = GlobalServices.instance;
        globalServices.PlaySound(globalServices.soundRotate);

        GameObject tileA = Utilities.GetHexMatrixValue(matrix, N, hexPoints[0]);
        GameObject tileB = Utilities.GetHexMatrixValue(matrix, N, hexPoints[1]);
        
        Utilities.SetHexMatrixValue(matrix, N, hexPoints[0], tileB);
        Utilities.SetHexMatrixValue(matrix, N, hexPoints[1], tileA);
        // Tiles turn -180 locally while the block tweens +180, so they keep their on-screen
        // orientation; a shared object is turned only once.
        tileA.transform.Rotate(Vector3.forward, -180);
        if (tileB != tileA) tileB.transform.Rotate(Vector3.forward, -180);
        
        seqRotate = DOTween.Sequence();
        seqRotate.SetRecyclable(true);
        seqRotate.Append(transform.DORotate(new Vector3(0, 0, 180), 0.3f, RotateMode.WorldAxisAdd));
        seqRotate.Play();
    }
}
