/*
 * A single-tile variant of BlockS that builds a 1x1 grid holding TileL and ignores the angle
 * argument.
 */
using UnityEngine;

public class BlockSOne : BlockS {

	// Use this for initialization
	void Start () {
	
	}

    public override bool RandomBlock(int randAngle, int[] tileDots) {
        this.matrix = new GameObject[1,1];
        this.matrix[0,0] = transform.Find("TileL").gameObject;
        if (tileDots != null) {
            this.tiles[0].UpdateTileUI(tileDots[0], false);            
        }
        else {
            // Passing -1 excludes no value from the draw.
            this.tiles[0].RandomTile(-1);
        }
        return true;
    }

    // Update is called once per frame
    void Update () {
	
	}
}
