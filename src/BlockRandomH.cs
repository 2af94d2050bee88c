/*
 * Creates a block from a prefab held by GameController.instance. It either restores the block from
 * saved BlockData or draws a random one-tile or two-tile block. Subclasses can override the rate
 * and the test that allows a two-tile block.
 */
using UnityEngine;

public class BlockRandomH : MonoBehaviour {

    private int randAngle = -1;
    protected int randRate = 7;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public virtual Block GetRandomBlock(BlockData blockData) {

        Block block = null;
        Block blockPrefab = null;
        // Reset on every call so that CanRandomBlockTwo sees only the angle drawn during this
        // call.
        randAngle = -1;
        if (blockData != null) {
            randAngle = blockData.randAngle;
            blockPrefab = GameController.instance.blockOnePrefab;
            // More than one saved dot means the saved block had two tiles.
            if (blockData.tileDots.Length > 1) {
                blockPrefab = GameController.instance.blockTwoPrefab;
            }
            block = Instantiate(blockPrefab);
            block.RandomBlock(randAngle, blockData.tileDots);
        }
        else {

            // Integer Random.Range excludes its upper bound, so r runs from 0 to randRate-1. With
            // randRate 7, a one-tile block comes only on r == 1, about 1 in 7.
            int r = Random.Range(0, randRate);
            if (r == 1) {
                //create block one
                blockPrefab = GameController.instance.blockOnePrefab;
            }
            else {
                //create block two
                blockPrefab = GameController.instance.blockTwoPrefab;
                randAngle = Block.GetRandomAngle();
                // Falls back to a one-tile block when the check fails. In this class the check
                // fails when GetRandomAngle returned a negative angle.
                if (!CanRandomBlockTwo()) {
                    blockPrefab = GameController.instance.blockOnePrefab;
                }
            }
            block = Instantiate(blockPrefab);
            // Null dots tell the block to draw its own tile values.
            block.RandomBlock(randAngle, null);
        }
        return block;
    }

    protected virtual bool CanRandomBlockTwo() {
        return randAngle >= 0;
    }
}
