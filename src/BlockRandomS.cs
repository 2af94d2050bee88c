using UnityEngine;

public class BlockRandomS : BlockRandomH {

	// Use this for initialization
	void Start () {
        // Square boards make one-tile blocks more likely, 1 in 5.
        randRate = 5;
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// A two-tile block is allowed only when the board reports room for one.
    /// </summary>
    protected override bool CanRandomBlockTwo() {
        return Board.instance.canRandomTwo;
    }
}
